// Missing from the game's sources; written from its callers (HealthPotion, ItemManager).
using System.Collections;

/// <summary>
/// An item the player uses from an in-game slot button. ItemManager.UseSlotItem adds the item's
/// component and fires it with GameEventType.PlayerPressItem; false means it was not used, and the
/// slot keeps its count.
/// </summary>
public interface ISlotItem
{
	bool TriggerEffect(GameEventType eventType, Hashtable args);
}

/// <summary>
/// An item the player uses from an in-game slot button. ItemManager.UseSlotItem adds the item's
/// component and fires it with GameEventType.PlayerPressItem; false means it was not used, and the
/// slot keeps its count.
/// </summary>
public interface ISlotItem
{
}

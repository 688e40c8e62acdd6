/*
 * Offers the player a revive for a Character through a Revive popup, paid with a stocked revive
 * item or, when none is held, by buying one. StartReviveProcess checks stock and gem balance,
 * fills the popup hashtable, picks a response handler and pauses the game. PurchaseResponse and
 * ReviveResponse then either call AddInvincibleBuff or tell the target it was not revived. Two
 * flags carry state between these calls: isReviving blocks a second prompt while one is open. Once
 * a decline sets isSkipRevive, later requests fail at once without a popup. Every choice is
 * reported through M3Wrapper.Report.
 */
using UnityEngine;
using System.Collections;

public class ReviveManager : MonoBehaviour
{
    #region Revive Item
    /// <summary>
    /// Key used for the item definition, the stock lookup and the purchase.
    /// </summary>
    public const string REVIVE_ITEM_KEY = "RI01";
    #endregion

    private LevelManager levelManager;
    private UnitManager unitManager;
    private DropItemsManager dropItemManager;
    private UserProfile userProfile;
    private MPGenerator mpGenerator;

    /// <summary>
    /// True while a prompt is open. StartReviveProcess ignores calls until a response handler
    /// clears it.
    /// </summary>
    private bool isReviving = false;
    /// <summary>
    /// Set when the player cancels or closes a prompt and never cleared in this class, so it lasts
    /// for the component's lifetime.
    /// </summary>
    private bool isSkipRevive = false;
    /// <summary>
    /// The unit the current prompt concerns. Each path ends by calling ProcessRevive on it with
    /// true or false.
    /// </summary>
    public Character targetUnit;

    #region Mono Process
    //============================
    private void Start()
    {
        // These managers are read from the same GameObject, so they must sit beside this
        // component.
        levelManager = GetComponent<LevelManager>();
        mpGenerator = GetComponent<MPGenerator>();
        unitManager = GetComponent<UnitManager>();
        dropItemManager = GetComponent<DropItemsManager>();
        userProfile = Manager.UserProfileManager.GetSelectedProfile();
    }
    //============================
    #endregion

    #region Count Down Recovery Function
    // Start the count down recovery
    public void StartReviveProcess(object sender)
    {
        Debug.Log("StartReviveProcess");
        if (isReviving)
            return;

        // Anything that is not a Character, including null, is ignored.
        if (!(sender is Character) || sender == null)
            return;

        targetUnit = (Character)sender;

        // After an earlier decline, the unit is refused at once and no prompt appears.
        if (isSkipRevive)
        {
            targetUnit.ProcessRevive(false);
            return;
        }

        isReviving = true;

        // Check the price of revive item
        int price = 5;

        // The price defaults to 5 gems and is replaced by the definition's "upgradePrice"
        // attribute when that is present.
        Definition def = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(REVIVE_ITEM_KEY);
        if (def.AttributeMap["upgradePrice"] != null)
            price = int.Parse(def.GetAttributeValue("upgradePrice"));

        // Check the number of the current revive item
        int currentNumOfRevive = 0;

        // A profile with no entry for the item counts as zero in stock. The refusal below needs
        // both routes closed: with 3 gems, a price of 5 and 1 item the prompt still shows, but
        // with 0 items the unit is not revived.
        if (userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem).ContainsKey(REVIVE_ITEM_KEY))
            currentNumOfRevive = userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[REVIVE_ITEM_KEY].Qty;

        // Check if no revive item or no enough gems
        if (userProfile.Gems < price && currentNumOfRevive == 0)
        {
            targetUnit.ProcessRevive(false);
            isReviving = false;
            return;
        }

        Hashtable popupHashTable = new Hashtable();
        Localization localizer = Localization.instance;

        // Set basic popup info
        popupHashTable.Add("PopupIcon", "icon_notice");

        // The subtitle tells whether the summoned hero or, otherwise, the portal is at stake.
        if (targetUnit == unitManager.SummonedHero)
        {
            Definition armyUnitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(unitManager.SummonedHero.HeroKey);
            popupHashTable.Add("Title", localizer.Get("txt_CCautions"));
            popupHashTable.Add("SubTitle", localizer.Get("txt_ReviveHero"));
        }
        else
        {
            popupHashTable.Add("Title", localizer.Get("txt_CCautions"));
            popupHashTable.Add("SubTitle", localizer.Get("txt_RevivePortal"));
        }

        popupHashTable.Add("revivePotionQty", currentNumOfRevive.ToString());

        // With stock, the message names the item and its count; without stock, it quotes the gem
        // price.
        if (currentNumOfRevive > 0)
            popupHashTable.Add("Message", string.Format(localizer.Get("txt_ReviveMsg"), localizer.Get(def.GetAttributeValue("name")), currentNumOfRevive));
        else
            popupHashTable.Add("Message", string.Format(localizer.Get("txt_ReviveNoItemMsg"), price));

        // Set the number of the picked items
        int pickedCoinNum = dropItemManager.CollectedCoins;
        // Coins are listed only when above zero, while gems below are added even at zero.
        if (pickedCoinNum > 0)
        {
            popupHashTable.Add("PickedCoinNum", pickedCoinNum.ToString());
        }

        int pickedGemNum = dropItemManager.CollectedGems;
        if (pickedGemNum >= 0)
        {
            popupHashTable.Add("PickedGemNum", pickedGemNum.ToString());
        }

        // The handler chosen here sets the flow: with stock, Confirm spends one item; without
        // stock, Confirm first tries a purchase.
        if (currentNumOfRevive > 0)
            Manager.PopupManager.ShowPopup(PopupType.Revive, ReviveResponse, popupHashTable);
        else
            Manager.PopupManager.ShowPopup(PopupType.Revive, PurchaseResponse, popupHashTable);

        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning);

        // Pauses only if the game is not already paused. The handlers call PauseInGame again only
        // when isGamePaused is true.
        if (!levelManager.isGamePaused())
            levelManager.PauseInGame();
    }
    // Purchase revive Response
    void PurchaseResponse(PopupResponse response)
    {
        // Handles the answer when no item was held.
        Debug.Log("PurchaseResponse");
        Hashtable t_hash = new Hashtable();

        switch (response)
        {
            
            case PopupResponse.Confirm:
                // When the purchase fails, the unit is not revived, the prompt state is reset and
                // the choice is reported.
                if (Manager.UpgradeManager.PurchaseItem(REVIVE_ITEM_KEY) == false)
                {
                    if (targetUnit != null)
                    {
                        targetUnit.ProcessRevive(false);
                    }
                    
                    t_hash.Clear();
                    t_hash.Add("Choice", "Yes");
                    M3Wrapper.Report("[PVE] Purchase Revive Potion", t_hash);

                    isReviving = false;

                    if (levelManager.isGamePaused())
                        levelManager.PauseInGame();
                }
                else
                {
                    // When the purchase succeeds, the flow continues as a Confirm in
                    // ReviveResponse, which takes one item from stock.
                    ReviveResponse(PopupResponse.Confirm);
                }
                break;

            case PopupResponse.Cancel:
                // Cancel and Close behave the same: both decline, turn off later prompts and
                // report "NO".
                isSkipRevive = true;

                if (targetUnit != null)
                {
                    targetUnit.ProcessRevive(false);
                }

                isReviving = false;
                t_hash.Clear();
                t_hash.Add("Choice", "NO");
                M3Wrapper.Report("[PVE] Purchase Revive Potion", t_hash);

                if (levelManager.isGamePaused())
                    levelManager.PauseInGame();
                break;

            case PopupResponse.Close:
                isSkipRevive = true;

                if (targetUnit != null)
                {
                    targetUnit.ProcessRevive(false);
                }

                isReviving = false;
                t_hash.Clear();
                t_hash.Add("Choice", "NO");
                M3Wrapper.Report("[PVE] Purchase Revive Potion", t_hash);

                if (levelManager.isGamePaused())
                    levelManager.PauseInGame();
                break;
        }
    }
    // Revive Response
    void ReviveResponse(PopupResponse response)
    {
        // Handles the answer when at least one item was held. Each branch clears isReviving first.
        Debug.Log("ReviveResponse");
        Hashtable t_hash = new Hashtable();

        switch (response)
        {
            case PopupResponse.Confirm:
                isReviving = false;
                if (targetUnit == null)
                {
                    if (levelManager.isGamePaused())
                        levelManager.PauseInGame();

                    if (targetUnit != null)
                    {
                        targetUnit.ProcessRevive(false);
                    }
                    return;
                }
                // Spends one item from the in-game item stock, then applies the revive effects.
                userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[REVIVE_ITEM_KEY].Qty--;
                AddInvincibleBuff();
                t_hash.Clear();
                t_hash.Add("Choice", "YES");
                t_hash.Add("ReviveInStage", Manager.UserProfileManager.GetSelectedProfile().LevelProgress);
                M3Wrapper.Report("[PVE] Use Revive Potion", t_hash);
                break;

            case PopupResponse.Cancel:
                isReviving = false;
                if (targetUnit == null)
                {
                    if (levelManager.isGamePaused())
                        levelManager.PauseInGame();
                    if (targetUnit != null)
                    {
                        targetUnit.ProcessRevive(false);
                    }
                    return;
                }

                // Declining while holding items also turns off every later prompt.
                isSkipRevive = true;

                if (targetUnit != null)
                {
                    targetUnit.ProcessRevive(false);
                }

                t_hash.Clear();
                t_hash.Add("Choice", "NO");
                M3Wrapper.Report("[PVE] Use Revive Potion", t_hash);

                if (levelManager.isGamePaused())
                    levelManager.PauseInGame();
                break;

            case PopupResponse.Close:
                isReviving = false;

                if (targetUnit == null)
                {
                    if (levelManager.isGamePaused())
                        levelManager.PauseInGame();

                    if (targetUnit != null)
                    {
                        targetUnit.ProcessRevive(false);
                    }
                    return;
                }

                isSkipRevive = true;

                if (targetUnit != null)
                {
                    targetUnit.ProcessRevive(false);
                }

                t_hash.Clear();
                t_hash.Add("Choice", "NO");
                M3Wrapper.Report("[PVE] Use Revive Potion", t_hash);

                if (levelManager.isGamePaused())
                    levelManager.PauseInGame();
                break;
        }
    }

    // Add revive invincible buff
    private void AddInvincibleBuff()
    {
        // Invicible buff
        float duration = float.Parse(ConfigGroup.ItemConfig.GetDefinitionByInternalKey("CI03").GetAttributeValue("affectedDuration"), System.Globalization.CultureInfo.InvariantCulture);
        // The duration comes from item "CI03"'s affectedDuration, parsed with the invariant
        // culture so that a value like "2.5" reads the same under any device locale. The same
        // BuffData object is passed to both the hero's and the portal's buff.
        BuffData armorBuff = new BuffData();
        armorBuff.id = "Armor";
        armorBuff.value = 100000f;
        armorBuff.visualEffectName = "Invulnerable";
        armorBuff.visualEffectAnchor = "Top";
        armorBuff.length = duration;

        // HP Recover of the revived unit
        targetUnit.Hp = targetUnit.MaxHp;

        // Add invincible buff to Hero
        Hero hero = unitManager.SummonedHero;
        // Skipped when the hero already has an InvincibleBuff, and then the hero's HP is not
        // restored here either. The target's HP was restored above in every case.
        if (hero != null && hero.GetComponent<InvincibleBuff>() == null)
        {
            // Add buff
            InvincibleBuff heroArmorBuff = hero.gameObject.AddComponent<InvincibleBuff>();
            heroArmorBuff.AddBuff(armorBuff);

            // HP Recover
            hero.Hp = hero.MaxHp;
        }

        // Add invincible buff to Home Portal
        Character homePortal = unitManager.HomePortal;
        if (homePortal != null && homePortal.GetComponent<InvincibleBuff>() == null)
        {
            // Add Buff
            InvincibleBuff portalArmorBuff = homePortal.gameObject.AddComponent<InvincibleBuff>();
            portalArmorBuff.AddBuff(armorBuff);

            // HP Recover
            homePortal.Hp = homePortal.MaxHp;
        }

        // CD Recover
        duration = 3.0f;
        // A 3-second skill cooldown buff with value 3, added to the hero only if it has none.
        BuffData armorSkillRecoverBuff = new BuffData();

        armorSkillRecoverBuff.id = "SKillCD";
        armorSkillRecoverBuff.value = 3.0f;
        armorSkillRecoverBuff.visualEffectName = "";
        armorSkillRecoverBuff.length = duration;
        if (hero != null && hero.GetComponent<SkillCoolDownBuff>() == null)
        {
            SkillCoolDownBuff skillCDBuff = hero.gameObject.AddComponent<SkillCoolDownBuff>();
            skillCDBuff.AddBuff(armorSkillRecoverBuff);
        }

        // Knock down all Enemy Units
        foreach (Character enemyCharacter in unitManager.UnitCounter.EnemySpawnList.Values)
        {
            // Dead enemies and bosses are spared. Every other enemy is pushed back and loses 10%
            // of its max HP, for example 50 for an enemy with 500.
            if (enemyCharacter.IsDead == false && enemyCharacter.UnitType != UnitType.Boss)
            {
                enemyCharacter.DoRepulse(0f, 225f);
                enemyCharacter.DealDamage(enemyCharacter.MaxHp * 0.1f);
            }
        }

        // MP Recover
        mpGenerator.MaxCurrentMP();

        // Only after all effects are applied is the unit told it was revived. PauseInGame is then
        // called if the game is still paused, matching the pause made when the prompt opened.
        if (targetUnit != null)
        {
            targetUnit.ProcessRevive(true);
        }

        if (levelManager.isGamePaused())
            levelManager.PauseInGame();
    }
    #endregion
}

/*
 * Handles two events. On HeroSummon it adds a percentage to the skillCDSpeed float of the
 * PlayMaker FSM on GameCore, once for each Hero in the arguments. On PlayerPressItem it builds a
 * timed BuffData from affectedKey, affectedValue and affectedDuration and gives the summoned hero
 * a SkillCoolDownBuff or FreezeSkillBuff, depending on the item key. Other events do nothing but
 * still return true.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class SkillSpeedUp : Item {
    UnitManager unitManager;
    public SkillSpeedUp() {
    }

    protected override void Awake() {
        base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
    }

    public void Reset() {
        Debug.Log("Reset " + Time.realtimeSinceStartup);

    }

    public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
        Debug.Log(this.GetType()+" trigger Event");

        if (eventType == GameEventType.HeroSummon) {
            foreach (string key in args.Keys) {

                if (args[key] is Hero) {
                    Hero hero = (Hero)args[key];
                    float v = float.Parse(itemDef.GetAttributeValue("affectedValue"), CultureInfo.InvariantCulture);
                    // The level-specific value applies only from ItemLevel 2 upward and is read at
                    // LevelArray index ItemLevel - 1, so ItemLevel 3 reads LevelArray[2]. Levels 0
                    // and 1 use the top-level affectedValue.
                    if (ItemLevel - 1 > 0) {
                        ObjectLevelDefinition obj = (ObjectLevelDefinition)itemDef.LevelArray[ItemLevel - 1];
                        if (obj != null)
                            v = float.Parse(obj.GetAttributeValue("affectedValue"), CultureInfo.InvariantCulture);
                    }

                    PlayMakerFSM gamePlayFSM = GameObject.Find("GameCore").GetComponent<PlayMakerFSM>();
                    // The change is additive: skillCDSpeed 1.0 with a value of 15 becomes 1.15,
                    // and each further summon event adds again.
                    gamePlayFSM.FsmVariables.GetFsmFloat("skillCDSpeed").Value = gamePlayFSM.FsmVariables.GetFsmFloat("skillCDSpeed").Value + (v * 0.01f);
                }
            }
        }
        else if (eventType == GameEventType.PlayerPressItem) {

            string attributeKey = itemDef.GetAttributeValue("affectedKey");
            float value = float.Parse(itemDef.GetAttributeValue("affectedValue"), CultureInfo.InvariantCulture);
            float duration = float.Parse(itemDef.GetAttributeValue("affectedDuration"), CultureInfo.InvariantCulture);
            string targetName = "Player";
            if (itemDef.AttributeMap.ContainsKey("target"))
                targetName = itemDef.GetAttributeValue("target");


            // A use without an event sender is rejected after the attributes are parsed but before
            // any buff is built.
            if (args[ItemArgsKey.EventSender] == null)
                return false;

            Hero hero = null;
                hero = unitManager.SummonedHero;

            BuffData buffData = new BuffData();
            buffData.id = attributeKey;
            buffData.value = value;
            buffData.length = duration;
            // Only these two item keys add a buff. Any other key returns true with no effect.
            if (itemDef.Key == "CI03") {
                AddBuff<SkillCoolDownBuff>(hero, buffData);
            }
            else if(itemDef.Key == "CI24_FreezeSkill") {
                AddBuff<FreezeSkillBuff>(hero, buffData);
            }
        }
        return true;
    }
}

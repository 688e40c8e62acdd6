/*
 * Raises attack damage in the skill definitions of every Hero found among the event arguments. For
 * each level of each skill in hero.SpDef, every attribute listed in SpConfig.KEY_ATTACK_DAMAGE is
 * scaled by affectedValue percent and written back as a string. Because the new value replaces the
 * old one, a second trigger compounds on the already raised numbers.
 */
using UnityEngine;
using System.Collections;
using static ConfigGroup;

public class SkillPower : Item {
    public SkillPower() {
    }

    protected override void Awake() {
        base.Awake();
    }

    public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
        Debug.Log(this.GetType() + " trigger Event");

        // Every argument whose value is a Hero is boosted, whatever its key.
        foreach (string key in args.Keys) {

            if (args[key] is Hero) {
                Hero hero = (Hero)args[key];
                float percentage = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);

                foreach (Definition skillDef in hero.SpDef) {
                    ArrayList skillLvList = skillDef.LevelArray;

                    for (int i = 0; i < skillLvList.Count; i++) {
                        ObjectLevelDefinition spLevelDef = (ObjectLevelDefinition)skillLvList[i];

                        for (int j = 0; j < SpConfig.KEY_ATTACK_DAMAGE.Length; j++) {
                            if (spLevelDef.HasAttribute(SpConfig.KEY_ATTACK_DAMAGE[j])) {
                                float damage = float.Parse(spLevelDef.GetAttributeValue(SpConfig.KEY_ATTACK_DAMAGE[j]), System.Globalization.CultureInfo.InvariantCulture);
                                // set new value
                                spLevelDef.SetAttributeValue(SpConfig.KEY_ATTACK_DAMAGE[j], (damage + (damage * percentage * 0.01f)).ToString());
                            }
                        }
                    }
                }

            }
        }
        return true;
    }
}

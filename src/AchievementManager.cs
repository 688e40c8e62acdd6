/*
 * Unlocks map-completion achievements by comparing the selected profile's furthest dungeon and
 * stage with the dungeon and stage attributes of each configured map achievement.
 * ProcessMapAchievemnt loads the already-earned keys from the user profile and reports each newly
 * earned entry to the game-services server by its googleID attribute. It appends those keys to the
 * list and writes the list back to the profile once, only if something was added.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour {
    public AchievementManager() { }

    public void Start() {
    }

    void OnEnable() {
        if (Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.Amazon))
        {
        }
    }

    void OnDisable() {
        if (Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.Amazon))
        {
        }
    }

    public void ProcessMapAchievemnt() {
        List<string> achievementList = Manager.UserProfileManager.LoadAchievementList();

        int lastDungeon = Manager.UserProfileManager.GetSelectedProfile().GetLastDungeon();
        int lastStage = Manager.UserProfileManager.GetSelectedProfile().GetLastStage(lastDungeon);

        List<Definition> mapAchievementList = ConfigGroup.AchConfig.CompleteMapList.ArrayToList<Definition>();

        bool newAchievement = false;
        for (int i = 0; i < mapAchievementList.Count; i++) {

            // Entries that lack either attribute are ignored. For the rest, the int.Parse calls
            // below throw on non-numeric values.
            if (mapAchievementList[i].AttributeMap.Contains("dungeon") &&
               mapAchievementList[i].AttributeMap.Contains("stage")) {

                // Keys already in the saved list are skipped, so an achievement that was recorded
                // earlier is not reported again.
                if (!achievementList.Contains(mapAchievementList[i].Key)) {

                    int mapDungeon = int.Parse((string)mapAchievementList[i].AttributeMap["dungeon"]);
                    int mapStage = int.Parse((string)mapAchievementList[i].AttributeMap["stage"]);
                    // Only a stage strictly past the configured one counts. For an entry with
                    // dungeon 2 and stage 3: last dungeon 3 qualifies, dungeon 2 with last stage 4
                    // qualifies, and dungeon 2 with stage 3 does not.
                    if ((lastDungeon > mapDungeon) || ((lastDungeon == mapDungeon && lastStage > mapStage))) {
                        Debug.Log("get map achievement " + mapAchievementList[i].Key);
                        // Stores are compared by the enum member's name string. Only the Google
                        // branch unlocks, records the key and flags a save, so under any other
                        // store nothing is written and the entry is checked again on the next
                        // call.
                        if (Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.Amazon)) {
                        }
                        else if (Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.Google)) {
                            GameServicesManager.Instance.TryUnlockingAchievementOnServer(mapAchievementList[i].GetAttributeValue("googleID"));
                            achievementList.Add(mapAchievementList[i].Key);
                            newAchievement = true;
                        }
                    }
                }
            }
        }

        if (newAchievement)
            Manager.UserProfileManager.SaveAchievement(achievementList);
    }

    void updateAchievementFailedEvent(string param) {
    }

    void updateAchievementSucceededEvent() {
    }
}

/*
 * Sets up the chapter map. It takes the selected profile's last level progress as the current
 * chapter and, for each click object in the chosen ClickEventList entry, loads dungeon setting i+1
 * to set that icon's state sprite, name and boss image, then finishes. Objects past the current
 * chapter are also deactivated.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UIControl")]
    public class SetupMapUI : FsmStateAction
    {
        [Tooltip("The GameObject that owns the UIEventCollecter.")]
        [RequiredField]
        public FsmOwnerDefault eventCollecterObject;

        [RequiredField]
        public FsmInt unitListIndex = 0;

        public override void OnEnter()
        {
            int currentChapter = Manager.UserProfileManager.GetSelectedProfile().GetLastLevelProgress().Key;
            UIEventCollecter collecter = Fsm.GetOwnerDefaultTarget(eventCollecterObject).GetComponent<UIEventCollecter>();
            if (collecter == null)
            {
                Debug.LogError("UITweener - Target gameObject missing behaviour: UIEventCollecter");
                return;
            }
            // unitListIndex has to be a valid index into ClickEventList.
            ClickEventCollection clickCollection = collecter.ClickEventList[unitListIndex.Value];

            GameObject[] clickList = clickCollection.ClickEventObject;
            for (int i = 0; i < clickList.Length; i++)
            {
                DungeonIcon info = clickList[i].GetComponent<DungeonIcon>();
                Definition def = ConfigGroup.DungeonConfig.getDungeonSetting(i + 1);

                // Example with currentChapter 3: indices 0 and 1 get icon_pass, index 2 gets
                // icon_on, and index 3 onward are hidden and get icon_off.
                if (currentChapter - 1 < i)
                {
                    clickList[i].SetActive(false);
                    info.IconImage.spriteName = def.GetAttributeValue("icon_off");
                }
                else if (currentChapter - 1 == i)
                {
                    info.IconImage.spriteName = def.GetAttributeValue("icon_on");
                }
                else
                {
                    info.IconImage.spriteName = def.GetAttributeValue("icon_pass");
                }

                info.DungeonName.text = def.GetAttributeValue("nameKey");
                info.BossImage.spriteName = def.GetAttributeValue("icon_boss");
            }

            Finish();
        }
    }
}

/*
 * Sets up the special-attack buttons in the layout chosen in the user settings. It finds the skill
 * control object for that layout, sorts its buttons and goes through them in order. Buttons at or
 * beyond the profile's SP slot limit are locked. The others get the selected skill with the same
 * index, or are emptied when fewer skills are chosen. Warning 618, use of obsolete members, is
 * suppressed for the file.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
#pragma warning disable 618
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Game Logic - Main Game")]
    [Tooltip("Setup Skill UI")]
    public class SkillSetup : FsmStateAction
    {
        public SkillSetup()
        {
        }

        public override void OnEnter()
        {
            UserProfileManager userProfileMgr = Manager.UserProfileManager;
            SpecialAttackConfiguration spConfig = ConfigGroup.SpConfig;
            UserProfile userProfile = userProfileMgr.GetSelectedProfile();
            SkillButton[] skillButtons =GameObject.Find(GlobalConfig.GAMEOBJ_SKILLCONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<SkillButton>();
            System.Array.Sort(skillButtons);
            List<string> choice = userProfile.SelectedSP;
            // Centres the chosen skills 120 units apart. For example, with 3 skills the start is
            // -120, so buttonIndex 0, 1 and 2 go to x = -120, 0 and 120.
            float startPos = -(choice.Count - 1f) / 2f * 120f;

            for (int i = 0; i < skillButtons.Length; i++)
            {
                // With a limit of 2, buttons at sorted positions 2 and above are locked.
                if (userProfile.SpSlotLimit - 1 < i)
                {
                    skillButtons[i].LockButton();
                }
                else
                {
                    // Positions are set only in PhoneLeft and PhoneRight layouts; others keep scene
                    // positions.
                    if(Manager.UserProfileManager.LayoutSetting==UILayout.PhoneLeft || Manager.UserProfileManager.LayoutSetting==UILayout.PhoneRight)
                    {
                        Vector3 p = skillButtons[i].transform.localPosition;
                        // X comes from the button's own buttonIndex, not the loop counter i.
                        p.x = startPos + skillButtons[i].buttonIndex * 120f;
                        skillButtons[i].transform.localPosition = p;
                    }

                    if (i < choice.Count)
                    {   
                        Definition def = spConfig.GetDefinitionByInternalKey(choice[i]);
                        skillButtons[i].SetupButton(def, i);
                    }
                    else
                        skillButtons[i].EmptyButton();
                }
            }
            Debug.Log("Finish load SkillSetup ");
        }
    }
}

/*
 * On entry, reads the total level count from the level configuration and the selected profile, and
 * resets the dungeon page and the pending tap. OnGUI2 draws an immediate-mode toggle and, when
 * shown, a grid of level buttons for the current dungeon. Every level-button press saves the
 * profile, and a repeated tap on the same level saves it again.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Level Selection")]
	[Tooltip("Select level from UI")]
	public class SelectLevel : FsmStateAction
	{

		[Tooltip("Level Configuration")]
		[RequiredField]
		[CheckForComponent(typeof(LevelConfiguration))]
		public FsmOwnerDefault levelConfigObject;
		
		[Tooltip("UserProfileManager")]
		[RequiredField]
		[CheckForComponent(typeof(UserProfileManager))]
		public FsmOwnerDefault userProfileMgrObject;
		
		public FsmEvent sendEvent;
		
		private UserProfile userProfile;
		
		private int currentDungeon;
		private int totalLevel;
		
		private int lastTouchLevel;
		
		public bool showLevels;
		
		public override void Reset()
		{	
			
			sendEvent=null;
			currentDungeon=0;
			totalLevel=0;
			
			
			showLevels=false;
		}
		
		// Code that runs on entering the state.
		public override void OnEnter()
		{			
			LevelConfiguration lvConfig=ConfigGroup.LevelConfig;
			// Every entry of the definition map counts as one level.
			totalLevel=lvConfig.DefParser.ChildObjectMap.Count;
			
			userProfile=Manager.UserProfileManager.GetSelectedProfile();
			
			currentDungeon=0;
			lastTouchLevel=-1;
			
			
			showLevels=false;
		}


		
		void OnGUI2()
		{
			string label;
			if(!showLevels)
			{
				label="Shows Levels";
			}else{
				label="Hide Levels";
			}
			if(GUI.Button(new Rect(Screen.width/2+10,10,150,30),label))
			{
				showLevels=!showLevels;
			}
			
			if(!showLevels)return;
			
			// Ten columns of 45 px span 450 px, so an offset of 225 centres the grid horizontally.
			Vector2 centerPos=new Vector2(Screen.width/2-225,50);
			
			
			GUI.Label(new Rect(110,10,200,20),"Dungeon :"+(currentDungeon+1));
			if(userProfile!=null && userProfile.SelectedHeroKey!=null)
				GUI.Label(new Rect(Screen.width-150,10,200,20),"Selected Hero:"+userProfile.SelectedHeroKey);
			if(lastTouchLevel!=-1)
			{
				GUI.Label(new Rect(10,30,200,20),"Confirm to level "+lastTouchLevel +"?\ntap again to confirm");				
			}
			
			// This counts all levels from the current dungeon's first one. For example, totalLevel
			// 25 on dungeon 1 gives 15 buttons, which wrap onto a second row.
			int lvLimit=totalLevel-currentDungeon*10;
			for(int i=0;i<lvLimit;i++)
			{
				// Level numbers are one-based; dungeon 1 with i = 0 gives Lv 11.
				int lvn=currentDungeon*10+i+1;
				// i = 12 lands in column 2, row 1, at centerPos plus (90, 45).
				if(GUI.Button(new Rect(centerPos.x+45*(i%10),centerPos.y+45*(i/10),40,40),"Lv "+lvn))
				{
					LoadNextDungeon(lvn);
					// The first tap records the level for the confirm label; a second tap on the
					// same level calls LoadNextDungeon once more.
					if(lastTouchLevel!=lvn)
					{
						lastTouchLevel=lvn;	
					}else if(lastTouchLevel==lvn)
					{
						LoadNextDungeon(lvn);
					}
				}
			}
		}
		

		
		/// <summary>
		/// userProfile is set in OnEnter and must be non-null before any level button is pressed.
		/// </summary>
		void LoadNextDungeon(int nextDungeon)
		{
			userProfile.SaveUserProfile();
		}
		
		
		
	}
}

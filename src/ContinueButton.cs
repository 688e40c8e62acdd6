/*
 * Chooses the next scene from the current one when continue is clicked. From the profile screen, a
 * player who passed the tutorial goes to the upgrade menu and any other goes to the opening scene
 * of the selected hero; hero keys other than the three listed load nothing. Map selection first
 * sets the profile to PVE, and scenes not listed do nothing.
 */
using UnityEngine;

public class  ContinueButton : MonoBehaviour
{
	public virtual void OnClick()
	{
		if (Manager.SceneManager.CurrentScene == Scene.UserProfile){
			if (Manager.UserProfileManager.isPassedTutorial){
				Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
			} else{
				string heroKey = Manager.UserProfileManager.GetSelectedProfile().SelectedHeroKey;
				if (heroKey == "Hero01"){
					Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero1);
				} else if (heroKey == "Hero02"){
					Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero2);
				}
				else if (heroKey == "Hero03"){
					Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero3);
				}
			}
		} else if (Manager.SceneManager.CurrentScene == Scene.MapSelection){
			Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
		} else if (Manager.SceneManager.CurrentScene == Scene.UpgradeMenu){
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.SelectionMenu);
		} else if (Manager.SceneManager.CurrentScene == Scene.Ending){
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
		}
	}
}

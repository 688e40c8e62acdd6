/*
 * Wraps Unity's Social API for iOS Game Center through a lazily created singleton that signs the
 * local user in, shows the built-in achievement and leaderboard screens, and reports achievement
 * progress and scores. Achievement reporting is a chain. AddAchievementsProgress stores the list
 * and starts ReportAchievementsProgress at index 0. Each load callback reports one entry and then
 * recurses with the next index, so entries are sent one at a time in list order. The loaded
 * achievements are cached in gcAchievementsArray, which IsAchievementComplete and GetAchievement
 * read. Sign-in results are passed on to GameServicesManager, which keeps the cancelled token and
 * the user id.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;

public class GameCenterManager
{
		/// <summary>
		/// Set by AddAchievementsProgress and read by index inside each load callback. A new list
		/// replaces the old one rather than being merged with it.
		/// </summary>
		private List<KeyValuePair<string, double>> achievementsToReportList;
		private GameCenterManager ()
		{}

		private static GameCenterManager _sharedManager = null;

		/// <summary>
		/// Creates the instance and starts sign-in only on the first call, and later calls do
		/// nothing. Instance, by contrast, creates the object without signing in.
		/// </summary>
		public static void Initialize()
		{
				if (_sharedManager == null) {
						_sharedManager = new GameCenterManager ();
						_sharedManager.AuthenticateUser (true);
				}
		}
	
		public static GameCenterManager Instance {
				get {
						if (_sharedManager == null) {
							_sharedManager = new GameCenterManager ();
						}
						
						return _sharedManager;
				}  
		}
		
		public bool isGameCenterAvailable ()
		{
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
						return true;
				}
				
				return false;
		}

				
		public bool IsUserAuthenticated ()
		{
				return Social.localUser.authenticated;
		}

				
		/// <summary>
		/// The isAtBootUp argument is not read. Sign-in is requested only on iPhone and only when
		/// the user is not already authenticated.
		/// </summary>
		public void AuthenticateUser (bool isAtBootUp)
		{
				if (Application.platform == RuntimePlatform.IPhonePlayer && !IsUserAuthenticated ()) {
						Social.localUser.Authenticate (ProcessAuthentication);
				}
		}

		/// <summary>
		/// On success sets the shared cancelled token to "0" and records the user id. On failure
		/// sets it to "1", which InitializeNativeGameCenter checks before it will start sign-in
		/// again.
		/// </summary>
		public void ProcessAuthentication (bool success)
		{
		    Debug.Log("ProcessAuthentication  : " + success);
				if (success) {
			    M3Wrapper.Report("Log In with GameCenter");
					 GameServicesManager.Instance.GameCenterLoginCancelledToken = "0";
					Debug.Log ("Authentication successful.");
					GameServicesManager.Instance.LastSignedInUserId = Social.localUser.id;
					GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);
				} else {
					GameServicesManager.Instance.GameCenterLoginCancelledToken = "1";
					Debug.Log ("Failed to authenticate");
				}
		}
		
		public void ShowAchievementUI ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer && IsUserAuthenticated ()) {
					Social.ShowAchievementsUI ();
		   }
		}
		
		public void ShowLeaderboardUI ()
		{
				if (Application.platform == RuntimePlatform.IPhonePlayer && IsUserAuthenticated ()) {
						Social.ShowLeaderboardUI ();
				}
		}
		
		/// <summary>
		/// Answers from the array cached by the last load in ReportAchievementsProgress, so it
		/// returns false until such a load has finished.
		/// </summary>
		public bool IsAchievementComplete (string achievementID)
		{
			
		   if (Application.platform == RuntimePlatform.IPhonePlayer) {

					if (IsUserAuthenticated () && gcAchievementsArray != null) {
							foreach (IAchievement achievement in gcAchievementsArray) {
									if (achievement.id == achievementID && achievement.completed) {
											return true;
									}
							}
					}
					return false;
			} else {
					return false;
			}

		}

		private IAchievement[] gcAchievementsArray;
		
		public void	AddAchievementsProgress (List<KeyValuePair<string, double>> achievementsList)
		{
				if (Application.platform == RuntimePlatform.IPhonePlayer && IsUserAuthenticated ()) {
						achievementsToReportList = achievementsList;
						ReportAchievementsProgress (0);
				}
		}


		/// <summary>
		/// Example: for a list of two entries where the server already shows 40 for the first, the
		/// first is reported as its value plus 40. The index then becomes 1 and a fresh load is
		/// made for the second entry. After that, 2 is not below Count 2, so the chain stops.
		/// </summary>
		public void	ReportAchievementsProgress (int index)
		{
				// Clearing the cache first means GetAchievement sees only the array delivered by
				// this call's load.
				if (gcAchievementsArray != null) {
						gcAchievementsArray = null;
				}

				if (IsUserAuthenticated ()) {
						Social.LoadAchievements ((achievements) => {
								gcAchievementsArray = achievements;
								KeyValuePair<string,double> achievementDetial = achievementsToReportList [index];
								string achievementID = achievementDetial.Key;
								double percentComplete = achievementDetial.Value;
								IAchievement serverAchievement = GetAchievement (achievementID);
								if (serverAchievement != null) {
										percentComplete = percentComplete + serverAchievement.percentCompleted;
								}

								// The result is forwarded to GameServicesManager.OnSubmitAC only
								// on success, where it frees the pending slot and sends the next
								// queued id.
								Social.ReportProgress (achievementID, percentComplete, (bool success) => {
										if (success) {
												Debug.Log ((success) ? "Reported progress successfully" : "Failed to report progress");
												GameServicesManager.Instance.OnSubmitAC (success);
										}
								});

								// The next entry is requested right after this report is issued,
								// without waiting for its callback.
								index++;

								if (index < achievementsToReportList.Count) {
										ReportAchievementsProgress (index);
								}
						});

				}
		}
		
		private IAchievement GetAchievement(string achievementID) {
				if (gcAchievementsArray != null) {
						foreach (IAchievement achievement in gcAchievementsArray) {
								if (achievement.id == achievementID) {
										return achievement;
								}
						}
				}
				return null;
		}
		/// <summary>
		/// Adds the local user's existing score on the loaded board before reporting, so a stored
		/// 300 plus 50 sends 350. With no entry for the local user, 0 is added.
		/// </summary>
		public void	ReportScore (long scoreToReport, string leaderBoardID)
		{
				if (Application.platform == RuntimePlatform.IPhonePlayer && IsUserAuthenticated ()) {
						
						long currentScore = 0;
						Social.LoadScores (leaderBoardID, (scores) => {
								if (scores.Length > 0) {
										foreach (IScore score in scores) {
												if (Social.localUser.id == score.userID) {
														currentScore = score.value;
												}
										}

								}

								scoreToReport = scoreToReport + currentScore;

								Social.ReportScore (scoreToReport, leaderBoardID, (bool success) => {

										Debug.Log ((success) ? "Reported score successfully" : "Failed to report score");
								});
						});
				}
		}
		
}

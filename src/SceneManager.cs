/*
 * Maps Scene enum values to Unity scene names and runs scene changes, either directly or through
 * an intermediate Loading scene. LoadSceneWithLoadingScreen records the target, sets isLoading and
 * starts a fade-in with EndFadeIn as its callback name, and EndFadeIn loads the Loading scene.
 * LoadNextScene then loads the recorded target, and OnLevelWasLoaded starts a fade-out named for
 * EndFadeOut. The current scene is saved as the last scene before each change, unless it is the
 * Loading scene. Async loads run in a coroutine that publishes a time-based progress value, and
 * the button handlers pick the next or previous scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneManager : MonoBehaviour
{
    #region Scene Path Dictionary
    /// <summary>
    /// Filled in Awake. The loaders ignore any scene missing from this map.
    /// </summary>
    Dictionary<Scene, string> sceneName;
    #endregion

    #region Property & Private Property
    bool isAsync = true;
    public bool IsAsync
    {
        get
        {
            return isAsync;
        }
        set
        {
            isAsync = value;
        }
    }

    /// <summary>
    /// When false, LoadSceneWithLoadingScreen skips the Loading scene and loads the target directly
    /// and asynchronously.
    /// </summary>
    public bool forceLoading = true;

    Scene currentScene;
    /// <summary>
    /// Recomputed on every read by matching the loaded level's name against the map. If no name
    /// matches, it returns the last matched value, or the enum's default before any match.
    /// </summary>
    public Scene CurrentScene
    {
        get
        {
            foreach (KeyValuePair<Scene, string> pair in sceneName)
            {
                if (pair.Value.Equals(Application.loadedLevelName))
                {
                    currentScene = (Scene)pair.Key;
                }
            }
            return currentScene;
        }
    }

    /// <summary>
    /// The target remembered between LoadSceneWithLoadingScreen and LoadNextScene.
    /// </summary>
    Scene nextScene;
    Scene lastScene;
    public Scene LastScene
    {
        get
        {
            foreach (KeyValuePair<Scene, string> pair in sceneName)
            {
                if (pair.Value.Equals(lastScene))
                {
                    
                    return pair.Key;
                }
            }
            return lastScene;
        }
    }
    /// <summary>
    /// Set while a trip through the Loading scene is pending. LoadNextScene acts only while it is
    /// set, and clears it.
    /// </summary>
    private bool isLoading = false;

    /// <summary>
    /// loadStart and loadEnd bound the nine-second window that the progress value follows.
    /// </summary>
    public float loadStart;
    public float loadEnd;
    float loadProgress;

    public float LoadProgress
    {
        get
        {
            return loadProgress;
        }
        set
        {
            loadProgress = value;
        }
    }
    #endregion

    #region Mono Process
    //============================
    public void Awake()
    {
        sceneName = new Dictionary<Scene, string>();

        sceneName.Add(Scene.Title, "Title");
        sceneName.Add(Scene.MainMenu, "MainMenu");

        sceneName.Add(Scene.MapSelection, "Map");
        sceneName.Add(Scene.UserProfile, "Profile");
        sceneName.Add(Scene.UpgradeMenu, "ScienceLab");
        sceneName.Add(Scene.SelectionMenu, "SelectMenu");
        sceneName.Add(Scene.PlayGame, "InGame");
        sceneName.Add(Scene.Loading, "Loading");
        sceneName.Add(Scene.Tutorial, "Tutorial");
        sceneName.Add(Scene.OP_Hero1, "Opening");
        sceneName.Add(Scene.Lobby, "Lobby");
        sceneName.Add(Scene.Ending, "Ending");
        sceneName.Add(Scene.Option, "Options");
        sceneName.Add(Scene.Repair, "RepairLab");
        sceneName.Add(Scene.Gacha, "Gotcha");
        sceneName.Add(Scene.Facility, "FacilityLab");
        sceneName.Add(Scene.CreateSocialProfile, "CreateSocialProfile");

        sceneName.Add(Scene.SocialUI, "SocialUI");
    }
    #endregion

    #region Scene Loader
    public void LoadScene(Scene scene)
    {
        LoadScene(scene, true);
    }

    public void LoadScene(Scene scene, bool isAsync)
    {
        if (sceneName.ContainsKey(scene))
        {
            // Not overwritten while on the Loading scene, so after passing through it, lastScene
            // still holds the scene the player came from.
            if (CurrentScene != Scene.Loading)
            {
                lastScene = CurrentScene;
            }
            Debug.Log("LastScene :" + System.Enum.GetName(typeof(Scene), lastScene));  

            // Cleared before the coroutine starts, so a direct load is never diverted to the
            // Loading scene.
            isLoading = false;

            Manager.PanelManager.ResetPanelManager();

            if (isAsync)
                StartCoroutine(LoadingScene(scene));
            else
                Application.LoadLevel(sceneName[scene]);
        }
    }
    /// <summary>
    /// Progress follows elapsed time, not the real load. It rises linearly over nine seconds, is
    /// held at 0.9 until the operation is done, then jumps to 1. Example: if started at 10 s,
    /// progress is 0.5 at 14.5 s and capped at 0.9 at 20 s.
    /// </summary>
    public IEnumerator LoadingScene(Scene scene)
    {
        AsyncOperation async = null;

        // If a Loading-scene trip is pending when the coroutine starts, it loads the Loading scene
        // synchronously instead of the target and stops.
        if (isLoading)
        {
            Application.LoadLevel(sceneName[Scene.Loading]);
            yield break; ;
        }
        async = Application.LoadLevelAsync(sceneName[scene]);

        loadStart = Time.time; //載入開始時間
        loadEnd = loadStart + 9.0f; //載入結束時間
        LoadProgress = 0;

        while (!async.isDone)
        {
            LoadProgress = Mathf.InverseLerp(loadStart, loadEnd,Time.time);
            LoadProgress = Mathf.Clamp(LoadProgress, 0, 0.9f);
            // Yields every frame so that progress updates while Unity loads in the background.
            yield return new WaitForEndOfFrame();
        }
        LoadProgress = 1.0f;
        // Frees assets left unreferenced once the new scene is in.
        Resources.UnloadUnusedAssets();
        yield return async;
        Debug.Log(Mathf.RoundToInt(loadProgress * 100));
    }


    /// <summary>
    /// Unity calls this after every scene load. "EndFadeOut" is the callback name passed with the
    /// fade.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        Manager.PanelManager.FadeOut(gameObject, "EndFadeOut");
    }

    /// <summary>
    /// Nothing loads here; EndFadeIn loads the Loading scene once the fade-in ends. An unknown
    /// scene still overwrites nextScene but starts nothing.
    /// </summary>
    public void LoadSceneWithLoadingScreen(Scene scene)
    {
        Debug.Log("SceneManager - LoadSceneWithLoadingScreen : " + System.Enum.GetName(typeof(Scene), scene));

        if (!forceLoading)
        {
            LoadScene(scene);
            return;
        }
        nextScene = scene;
        if (sceneName.ContainsKey(scene))
        {
            Manager.M3Wrapper.LoadAdsWithScene(scene);
            if (sceneName.ContainsKey(Scene.Loading))
            {
                isLoading = true;
            }
            
            if (CurrentScene != Scene.Loading)
            {
                lastScene = CurrentScene;
            }
            Manager.PanelManager.ResetPanelManager();

            Manager.PanelManager.FadeIn(gameObject, "EndFadeIn");

            Debug.Log("LoadSceneWithLoadingScreen - LastScene :" + System.Enum.GetName(typeof(Scene), lastScene));
        }
    }

    public void LoadNextScene()
    {
        // Ignores calls unless a Loading-scene trip is pending, so the target is loaded once per
        // trip.
        if (!isLoading)
        {
            return;
        }
        isLoading = false;
        
        // Uses the IsAsync property, while LoadScene(Scene) always loads asynchronously.
        LoadScene(nextScene, IsAsync);
    }

    /// <summary>
    /// Named as the fade-in callback. It loads the Loading scene synchronously.
    /// </summary>
    public void EndFadeIn()
    {
        Application.LoadLevel(sceneName[Scene.Loading]);
    }

    public void EndFadeOut()
    {
        Manager.PanelManager.ScreenPlaneClone.SetActive(false);
    }
    #endregion

    #region Button Event Handler
    //============================
    public void OnClickContinue()
    {
        // Continue from the profile screen sends players who have not passed the tutorial straight
        // into a game. Scenes not listed here do nothing.
        if (CurrentScene == Scene.UserProfile)
        {
            if (!Manager.UserProfileManager.isPassedTutorial)
            {
                LoadSceneWithLoadingScreen(Scene.PlayGame);
            }
            else
            {
                LoadSceneWithLoadingScreen(Scene.MapSelection);
            }
        }
        else if (CurrentScene == Scene.MapSelection)
        {
            // Choosing a map sets the mode to PVE. SelectionMenu later reads the mode to choose
            // between a game and the Lobby.
            Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
            LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
        }
        else if (CurrentScene == Scene.UpgradeMenu)
        {
            LoadSceneWithLoadingScreen(Scene.SelectionMenu);
        }
        else if (CurrentScene == Scene.SelectionMenu)
        {
            if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
            {
                LoadSceneWithLoadingScreen(Scene.PlayGame);
            }
            else
            {
                LoadSceneWithLoadingScreen(Scene.Lobby);
            }
        }
        else if (CurrentScene == Scene.Ending)
        {
            LoadSceneWithLoadingScreen(Scene.Title);
        }
    }
    //============================

    public void OnClickBack()
    {
        // Back leads to MainMenu from most hubs, and to Title from UserProfile, Option and
        // MainMenu. Unlisted scenes do nothing.
        if (CurrentScene == Scene.UserProfile)
        {
            LoadSceneWithLoadingScreen(Scene.Title);
        }
        else if (CurrentScene == Scene.MapSelection)
        {
            LoadSceneWithLoadingScreen(Scene.MainMenu);
        }
        else if (CurrentScene == Scene.Repair)
        {
            LoadSceneWithLoadingScreen(Scene.MainMenu);
        }
        else if (CurrentScene == Scene.Facility)
        {
            LoadSceneWithLoadingScreen(Scene.MainMenu);
        }
        else if (CurrentScene == Scene.Gacha)
        {
            LoadSceneWithLoadingScreen(Scene.MainMenu);
        }
        else if (CurrentScene == Scene.Option)
        {
            LoadSceneWithLoadingScreen(Scene.Title);
        }
        else if (CurrentScene == Scene.UpgradeMenu)
        {
            LoadSceneWithLoadingScreen(Scene.MainMenu);
        }
        else if (CurrentScene == Scene.SelectionMenu)
        {
            LoadSceneWithLoadingScreen(Scene.MapSelection);
        }
        else if (CurrentScene == Scene.SocialUI)
        {
            LoadSceneWithLoadingScreen(Scene.MainMenu);
        }
        else if (CurrentScene == Scene.MainMenu)
        {
            LoadSceneWithLoadingScreen(Scene.Title);
        }
    }
    //============================
    #endregion
}

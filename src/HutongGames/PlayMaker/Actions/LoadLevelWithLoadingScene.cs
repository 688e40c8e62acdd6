/*
 * Loads targetScene through Manager.SceneManager's loading screen, optionally first keeping the
 * owner's root object alive across the load. Without async it sends loadedEvent and finishes
 * inside OnEnter; with async, OnUpdate does so.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	
	
	[ActionCategory("UIControl")]
	public class LoadLevelWithLoadingScene : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The name of the level to load. NOTE: Must be in the list of levels defined in File->Build Settings... ")]
		public Scene targetScene;
		
		[Tooltip("Load the level asynchronously in the background.")]
		public bool async;
		
		[Tooltip("Event to send when the level has loaded. NOTE: This only makes sense if the FSM is still in the scene!")]
		public FsmEvent loadedEvent;
		
		[Tooltip("Keep this GameObject in the new level. NOTE: The GameObject and components is disabled then enabled on load; uncheck Reset On Disable to keep the active state.")]
		public FsmBool dontDestroyOnLoad;
		
		private AsyncOperation asyncOperation;
		
		public override void Reset()
		{
			// Defaults are the Title scene, a synchronous load and no persistence.
			targetScene = Scene.Title;
			async = false;
			loadedEvent = null;
			dontDestroyOnLoad = false;
		}
		
		public override void OnEnter()
		{
			if(dontDestroyOnLoad.Value)
			{
				// Persisting the root keeps the owner's whole hierarchy, not just the owner
				// object.
				var parent = Owner.transform.root;
				UnityEngine.Object.DontDestroyOnLoad(parent.gameObject);

			}
			// When async is set, OnEnter starts the load and returns; asyncOperation is never
			// assigned.
			Manager.SceneManager.LoadSceneWithLoadingScreen(targetScene);
			if(async) return;
			Log("LOAD COMPLETE");
			Fsm.Event(loadedEvent);
			Finish();

		}
		
		public override void OnUpdate()
		{
			// asyncOperation is only read here; when it is unset the load is treated as done.
			if(asyncOperation == null || asyncOperation.isDone)
			{
				Fsm.Event(loadedEvent);
				Finish();
			}
		}
		
	}
}

// Stand-in for the Muneris SDK's Unity bridge: hands queued answers to the registered callbacks once per frame.
using System.Collections.Generic;
using UnityEngine;

namespace Muneris.Unity
{
	public class MunerisCallbackDispatcher : MonoBehaviour
	{
		static readonly Queue<MunerisCallbackUnityMessage> pending = new Queue<MunerisCallbackUnityMessage>();
		static MunerisCallbackDispatcher instance;

		internal static void Enqueue(MunerisCallbackUnityMessage message)
		{
			pending.Enqueue(message);
			if(instance == null)
			{
				GameObject go = new GameObject("MunerisCallbackDispatcher");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<MunerisCallbackDispatcher>();
			}
		}

		internal static void Clear()
		{
			pending.Clear();
		}

		void Update()
		{
			// Answers queued while delivering wait for the next frame.
			int count = pending.Count;
			for(int i = 0; i < count && pending.Count > 0; i++)
			{
				global::Muneris.Muneris.Deliver(pending.Dequeue());
			}
		}
	}
}

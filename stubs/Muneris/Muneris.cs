// Stand-in for the Muneris SDK core: callback registration, cargo and the attribute the callback interfaces carry.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Muneris
{
	public interface IMunerisCallback
	{
	}

	[AttributeUsage(AttributeTargets.Interface)]
	public class MunerisInterfaceAttribute : Attribute
	{
		public string AndroidProxyClass { get; set; }
		public string IosProxyClass { get; set; }
		public string UnityHandlerClass { get; set; }
	}

	/// <summary>
	/// One answer from the service on its way to every registered callback of one interface.
	/// </summary>
	public class MunerisCallbackUnityMessage
	{
		internal Type CallbackInterface;
		internal Action<IMunerisCallback> Invoke;
	}

	public class MunerisException : Exception
	{
		public MunerisException()
		{
		}

		public MunerisException(string message) : base(message)
		{
		}
	}

	public class Muneris
	{
		static readonly List<IMunerisCallback> callbacks = new List<IMunerisCallback>();

		public static void AddCallback(IMunerisCallback callback, params string[] tags)
		{
			if(callback != null && !callbacks.Contains(callback))
			{
				callbacks.Add(callback);
			}
		}

		/// <summary>
		/// The remote settings the service hands out; there is no service, so there are none.
		/// </summary>
		public static Hashtable GetCargo()
		{
			return new Hashtable();
		}

		/// <summary>
		/// Not SDK API: forgets callbacks, tiny ids, banner zones and any purchase result a test set.
		/// </summary>
		public static void Reset()
		{
			callbacks.Clear();
			global::Muneris.TinyId.TinyId.Clear();
			global::Muneris.VirtualStore.VirtualStore.Clear();
			global::Muneris.BannerAd.BannerAds.Clear();
			global::Muneris.Unity.MunerisCallbackDispatcher.Clear();
		}

		/// <summary>
		/// Queues an answer for the callbacks of interface T; like the native bridge, it arrives on a later frame.
		/// </summary>
		internal static void Post<T>(Action<T> call) where T : IMunerisCallback
		{
			MunerisCallbackUnityMessage message = new MunerisCallbackUnityMessage();
			message.CallbackInterface = typeof(T);
			message.Invoke = callback => call((T)callback);
			global::Muneris.Unity.MunerisCallbackDispatcher.Enqueue(message);
		}

		internal static void Deliver(MunerisCallbackUnityMessage message)
		{
			foreach(IMunerisCallback callback in callbacks.ToArray())
			{
				UnityEngine.Object unityObject = callback as UnityEngine.Object;
				if(!ReferenceEquals(unityObject, null) && unityObject == null)
				{
					callbacks.Remove(callback);
					continue;
				}
				if(message.CallbackInterface.IsInstanceOfType(callback))
				{
					message.Invoke(callback);
				}
			}
		}
	}
}

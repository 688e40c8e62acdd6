// Stand-in for Unity's engine: the Android Java bridge. Nothing runs: calls do nothing and return defaults
// (an inert AndroidJavaObject where one is asked for).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal AndroidJavaObject() { }
		static T Default<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
		public T Call<T>(string methodName, params object[] args) { return Default<T>(); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return Default<T>(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}

// Stand-in for the Muneris SDK's app events: analytics reports, which here only go to the log.
using System.Collections;
using UnityEngine;

namespace Muneris.AppEvent
{
	public class AppEvents
	{
		public static void Report(string eventName)
		{
			Report(eventName, null);
		}

		public static void Report(string eventName, Hashtable parameters)
		{
			string text = "Muneris event: " + eventName;
			if(parameters != null)
			{
				foreach(DictionaryEntry entry in parameters)
				{
					text += " " + entry.Key + "=" + entry.Value;
				}
			}
			Debug.Log(text);
			global::Muneris.BannerAd.BannerAds.OnEventReported(eventName);
		}
	}
}

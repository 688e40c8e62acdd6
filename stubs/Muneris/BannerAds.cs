// Stand-in for the Muneris SDK's banner ads: zones can be registered, but no banner is ever served.
using System.Collections.Generic;

namespace Muneris.BannerAd
{
	public class BannerAdEvent
	{
	}

	public class BannerAdResponse
	{
		public BannerAdView BannerAdView { get; private set; }

		public BannerAdResponse(BannerAdView bannerAdView)
		{
			BannerAdView = bannerAdView;
		}
	}

	public class BannerAdView : NativeUIView
	{
	}

	public class BannerAdException : MunerisException
	{
		public BannerAdException(string message) : base(message)
		{
		}
	}

	public class BannerAds
	{
		const string DefaultZone = "";
		static readonly HashSet<string> zones = new HashSet<string>();

		public static void RegisterBannerAd(BannerSize size)
		{
			RegisterBannerAd(DefaultZone, size);
		}

		public static void RegisterBannerAd(string zone, BannerSize size)
		{
			zones.Add(zone ?? DefaultZone);
		}

		/// <summary>
		/// Called when the game reports an event: for a registered zone the banner request fails, as
		/// there are no ads to serve.
		/// </summary>
		internal static void OnEventReported(string eventName)
		{
			if(eventName != null && zones.Contains(eventName))
			{
				BannerAdEvent bannerAdEvent = new BannerAdEvent();
				BannerAdException noAd = new BannerAdException("No banner ad for zone " + eventName);
				Muneris.Post<IBannerAdCallback>(callback => callback.OnBannerAdFail(bannerAdEvent, noAd));
			}
		}

		internal static void Clear()
		{
			zones.Clear();
		}
	}
}

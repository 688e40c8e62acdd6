/*
 * Banner ad placement and size options, plus a callback for each stage of a banner: init, load
 * with a response, dismiss, and failure with an exception. Every callback receives the banner
 * event it concerns.
 */
namespace Muneris.BannerAd
{
    public enum BannerPosition
    {
        TOP_CENTER,
        BOTTOM_CENTER
    }

    public enum BannerSize
    {
        Size160x600,
        Size300x250,
        Size320x50,
        Size640x100,
        Size728x90,
        Size768x90
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.bannerad.BannerAdCallbackProxy", IosProxyClass = "MunerisUnityBannerAdCallbackProxy", UnityHandlerClass = "Muneris.BannerAd.BannerAdUnityMessageHandler")]
    public interface IBannerAdCallback : IMunerisCallback
    {
        void OnBannerAdInit(BannerAdEvent bannerAdEvent);
        void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse);
        void OnBannerAdDismiss(BannerAdEvent bannerAdEvent);
        void OnBannerAdFail(BannerAdEvent bannerAdEvent, BannerAdException e);
    }
}

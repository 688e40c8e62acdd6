/*
 * Single-method callback for a newly available app version; its attribute names the bridge classes
 * for Android, iOS and Unity.
 */
namespace Muneris.AppVersionCheck
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.appversioncheck.AppVersionCheckCallbackProxy", IosProxyClass = "MunerisUnityAppVersionCallbackProxy", UnityHandlerClass = "Muneris.AppVersionCheck.AppVersionCheckUnityMessageHandler")]
    public interface IAppVersionCheckCallback : IMunerisCallback
    {
        void OnNewVersionAvailable(NewAppVersion newAppVersion);
    }
}

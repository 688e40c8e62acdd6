/*
 * Sina Weibo session callback reporting login and logout, each with a session exception parameter,
 * with Android, iOS and Unity bridge classes named.
 */
namespace Muneris.SinaWeibo
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.sinaweibo.SinaWeiboSessionCallbackProxy", IosProxyClass = "MunerisUnitySinaWeiboSessionCallbackProxy", UnityHandlerClass = "Muneris.SinaWeibo.SinaWeiboUnityMessageHandler")]
    public interface ISinaWeiboSessionCallback : IMunerisCallback
    {
        void OnSinaWeiboLogin(SinaWeiboSessionException exception);
        void OnSinaWeiboLogout(SinaWeiboSessionException exception);
    }
}

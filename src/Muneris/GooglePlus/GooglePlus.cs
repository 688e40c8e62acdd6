/*
 * Google+ callbacks: one for the +1 button loading and being clicked, one for session login and
 * logout with an exception each. Both name the same Unity handler class.
 */
namespace Muneris.GooglePlus
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.googleplus.GooglePlusOneButtonCallbackProxy", IosProxyClass = "", UnityHandlerClass = "Muneris.GooglePlus.GooglePlusUnityMessageHandler")]
    public interface IGooglePlusOneButtonCallback : IMunerisCallback
    {
        /// <summary>
        /// Load passes the button object, while the click callback carries no data.
        /// </summary>
        void OnGooglePlusOneButtonLoad(PlusOneButton plusOneButton);
        void OnGooglePlusOneButtonClick();
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.googleplus.GooglePlusSessionCallbackProxy", IosProxyClass = "MunerisUnityGooglePlusSessionCallbackProxy", UnityHandlerClass = "Muneris.GooglePlus.GooglePlusUnityMessageHandler")]
    public interface IGooglePlusSessionCallback : IMunerisCallback
    {
        void OnGooglePlusLogin(GooglePlusSessionException exception);
        void OnGooglePlusLogout(GooglePlusSessionException exception);
    }
}

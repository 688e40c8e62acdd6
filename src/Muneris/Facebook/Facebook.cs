/*
 * Facebook bridge types: HTTP verbs for API calls, and callbacks for API responses, dialog
 * results, and session login and logout. All three callbacks name the same Unity handler class.
 */
using System.Collections;

namespace Muneris.Facebook
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.facebook.FacebookApiCallbackProxy", IosProxyClass = "MunerisUnityFacebookApiCallbackProxy", UnityHandlerClass = "Muneris.Facebook.FacebookUnityMessageHandler")]
    public interface IFacebookApiCallback : IMunerisCallback
    {
        /// <summary>
        /// The response comes as a Hashtable graph object with a separate cargo Hashtable beside
        /// it, and errors for the call arrive through the exception parameter.
        /// </summary>
        void OnFacebookApiRespond(Hashtable graphObject, Hashtable cargo, FacebookApiException exception);
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.facebook.FacebookDialogCallbackProxy", IosProxyClass = "MunerisUnityFacebookDialogCallbackProxy", UnityHandlerClass = "Muneris.Facebook.FacebookUnityMessageHandler")]
    public interface IFacebookDialogCallback : IMunerisCallback
    {
        void OnFacebookDialogRespond(Hashtable response, Hashtable cargo, FacebookDialogException exception);
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.facebook.FacebookSessionCallbackProxy", IosProxyClass = "MunerisUnityFacebookSessionCallbackProxy", UnityHandlerClass = "Muneris.Facebook.FacebookUnityMessageHandler")]
    public interface IFacebookSessionCallback : IMunerisCallback
    {
        void OnFacebookLogin(FacebookSessionException exception);
        void OnFacebookLogout(FacebookSessionException exception);
    }
}

/*
 * Push callbacks: one for incoming push messages, and one for registering and unregistering with
 * Google push and registering with Apple push. Each registration result pairs a registration ID
 * with a provider-specific exception.
 */
namespace Muneris.PushNotification
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.pushnotification.PushMessageCallbackProxy", IosProxyClass = "MunerisUnityPushMessageCallbackProxy", UnityHandlerClass = "Muneris.PushNotification.PushNotificationUnityMessageHandler")]
    public interface IPushMessageCallback : IMunerisCallback
    {
        void OnPushMessageReceive(PushMessage pushMessage);
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.pushnotification.GooglePushNotificationCallbackProxy", IosProxyClass = "MunerisUnityPushNotificationCallbackProxy", UnityHandlerClass = "Muneris.PushNotification.PushNotificationUnityMessageHandler")]
    public interface IPushNotificationCallback : IMunerisCallback
    {
        void OnGooglePushRegister(string registrationId, GooglePushRegistrationException e);
        void OnGooglePushUnregister(string registrationId, GooglePushRegistrationException e);
        /// <summary>
        /// Apple has only a register callback, with no counterpart to the Google unregister one.
        /// </summary>
        void OnApplePushRegister(string registrationId, ApplePushRegistrationException e);
    }
}

/*
 * Core bridge contracts: API handlers that name their method and take a Hashtable payload on
 * success or failure, a Unity handler that hands a message to a callback, and callbacks for
 * launch, opt-out changes, text and untyped messages, and denied access. Some callbacks name the
 * same UnityHandlerClass in their attribute.
 */
using System.Collections;

namespace Muneris
{
    public interface IApiHandler
    {
        string GetApiMethod();
        void HandleResponse(Hashtable apiPayload);
        /// <summary>
        /// Failure passes the payload together with an ArrayList of exceptions, where the callbacks
        /// elsewhere take a single exception.
        /// </summary>
        void HandlerFailure(Hashtable apiPayload, ArrayList exceptions);
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.core.app.AppLaunchCallbackProxy", IosProxyClass = "MunerisUnityAppLaunchCallbackProxy", UnityHandlerClass = "Muneris.AppUnityMessageHandler")]
    public interface IAppLaunchCallback : IMunerisCallback
    {
        /// <summary>
        /// Passes the last launch time as a long, the total number of launches, and whether this
        /// launch starts a new day.
        /// </summary>
        void OnAppLaunch(long lastLaunchTime, int totalLaunches, bool newDay);
    }

    public interface IMunerisCallbackUnityMessageHandler
    {
        void HandleMessage(MunerisCallbackUnityMessage munerisUnityMessage, IMunerisCallback munerisCallback);
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.core.optout.OptOutChangeCallbackProxy", IosProxyClass = "MunerisUnityOptOutChangeCallbackProxy", UnityHandlerClass = "Muneris.AppUnityMessageHandler")]
    public interface IOptOutChangeCallback : IMunerisCallback
    {
        void OnOptOutChange();
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.core.message.TextMessageCallbackProxy", IosProxyClass = "MunerisUnityTextMessageCallbackProxy", UnityHandlerClass = "Muneris.MessageUnityMessageHandler")]
    public interface ITextMessageCallback : IMunerisCallback
    {
        void OnTextMessageReceive(TextMessage textMessage);
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.core.app.UnauthorizedAccessCallbackProxy", IosProxyClass = "MunerisUnityUnauthorizedAccessCallbackProxy", UnityHandlerClass = "Muneris.AppUnityMessageHandler")]
    public interface IUnauthorizedAccessCallback : IMunerisCallback
    {
        void OnAccessDeny();
    }

    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.core.message.UntypedMessageCallbackProxy", IosProxyClass = "MunerisUnityUntypedMessageCallbackProxy", UnityHandlerClass = "Muneris.MessageUnityMessageHandler")]
    public interface IUntypedMessagecallback : IMunerisCallback
    {
        void OnUntypedMessageReceive(Message message);
    }

    /// <summary>
    /// Implicit values counted from 0 starting with Credits; adding a member anywhere but the end
    /// renumbers those after it.
    /// </summary>
    public enum MessageType
    {
        Credits,
        Text,
        Untyped,
        PrivateInstant,
        RoomInstant,
        NotificationInstant
    }
}

/*
 * Callback for the stages of a takeover: request start, loaded, dismissed, failed with an
 * exception, and request end. Every call receives the TakeoverEvent it concerns.
 */
namespace Muneris.Takeover
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.takeover.TakeoverCallbackProxy", IosProxyClass = "MunerisUnityTakeoverCallbackProxy", UnityHandlerClass = "Muneris.Takeover.TakeoverUnityMessageHandler")]
    public interface ITakeoverCallback : IMunerisCallback
    {
        void OnTakeoverRequestStart(TakeoverEvent takeoverEvent);
        void OnTakeoverLoaded(TakeoverEvent takeoverEvent);
        void OnTakeoverDismiss(TakeoverEvent takeoverEvent);
        void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception);
        void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent);
    }
}

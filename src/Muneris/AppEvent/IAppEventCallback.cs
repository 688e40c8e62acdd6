/*
 * Callback receiving a named app event with its Hashtable arguments; its attribute names the
 * Android, iOS and Unity bridge classes.
 */
using System.Collections;

namespace Muneris.AppEvent
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.appevent.AppEventCallbackProxy", IosProxyClass = "MunerisUnityAppEventCallbackProxy", UnityHandlerClass = "Muneris.AppEvent.AppEventUnityMessageHandler")]
    public interface IAppEventCallback : IMunerisCallback
    {
        void OnEvent(string eventName, Hashtable args);
    }
}

/*
 * Tiny ID callback reporting the creation or lookup of an ID string, each alongside a
 * TinyIdException parameter.
 */
namespace Muneris.TinyId
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.tinyid.TinyIdCallbackProxy", IosProxyClass = "MunerisUnityTinyIdCallbackProxy", UnityHandlerClass = "Muneris.TinyId.TinyIdUnityMessageHandler")]
    public interface ITinyIdCallback : IMunerisCallback
    {
        void OnTinyIdCreate(string tinyId, TinyIdException exception);
        void OnTinyIdFind(string tinyId, TinyIdException exception);
    }
}

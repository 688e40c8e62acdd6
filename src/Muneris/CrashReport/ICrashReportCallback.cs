/*
 * Argument-free callback raised when the previous session crashed, with its Android, iOS and Unity
 * bridge classes named.
 */
namespace Muneris.CrashReport
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.crashreport.CrashReportCallbackProxy", IosProxyClass = "MunerisUnityCrashReportCallbackProxy", UnityHandlerClass = "Muneris.CrashReport.CrashReportUnityMessageHandler")]
    public interface ICrashReportCallback : IMunerisCallback
    {
        void OnPreviousSessionCrash();
    }
}

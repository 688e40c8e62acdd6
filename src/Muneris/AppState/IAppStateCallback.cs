/*
 * Callback for cloud app-state backup, restore and conflict, each reported for an owner string.
 * Backup and restore each pass an exception parameter, while a conflict passes its own conflict
 * object.
 */
namespace Muneris.AppState
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.appstate.AppStateCallbackProxy", IosProxyClass = "MunerisUnityAppStateCallbackProxy", UnityHandlerClass = "Muneris.AppState.AppStateUnityMessageHandler")]
    public interface IAppStateCallback : IMunerisCallback
    {
        void OnAppStateBackup(string owner, AppStateBackupException exception);
        void OnAppStateRestore(string owner, AppStateRestoreException exception);
        void OnAppStateConflict(string owner, AppStateConflict appStateConflict);
    }
}

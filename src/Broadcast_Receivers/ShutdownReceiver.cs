using System;
using Android.Content;

namespace TelbeRel.Broadcast_Receivers
{
    /// <summary>
    /// Registered by LoginActivity and declared for ACTION_SHUTDOWN, so it also hears it once the
    /// login screen is gone; stores when the app was terminated, which the Dashboard reads back
    /// to log the minutes in between.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    [Android.App.IntentFilter(new[] { Intent.ActionShutdown })]
    public class ShutdownReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Utility.SetPreferences("appTerminatedDatetime", DateTime.Now.ToString());
        }
    }
}

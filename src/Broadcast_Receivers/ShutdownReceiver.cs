using System;
using Android.Content;

namespace TelbeRel.Broadcast_Receivers
{
    /// <summary>
    /// Stores when the app was terminated; the Dashboard reads appTerminatedDatetime back to log
    /// the minutes in between.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    public class ShutdownReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Utility.SetPreferences("appTerminatedDatetime", DateTime.Now.ToString());
        }
    }
}

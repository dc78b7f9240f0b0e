using Android.Content;

namespace TelbeRel.Broadcast_Receivers
{
    /// <summary>
    /// Registered by LoginActivity and declared for BOOT_COMPLETED, so it also hears it once the
    /// login screen is gone; a non-empty DeviceStatus makes the Dashboard's timer rebuild the
    /// Firebase location listener.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    [Android.App.IntentFilter(new[] { Intent.ActionBootCompleted, "BOOT_COMPLETED" })]
    public class BootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Utility.SetPreferences("DeviceStatus", "Boot");
        }
    }
}

using Android.Content;

namespace TelbeRel.Broadcast_Receivers
{
    /// <summary>
    /// Registered by LoginActivity for BOOT_COMPLETED; a non-empty DeviceStatus makes the
    /// Dashboard's timer rebuild the Firebase location listener.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    public class BootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Utility.SetPreferences("DeviceStatus", "Boot");
        }
    }
}

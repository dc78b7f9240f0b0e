using Android.App;
using Android.Content;
using Android.Nfc;
using Android.OS;
using Android.Views;
using System;
using System.Text;

namespace TelbeRel
{
    /// <summary>
    /// Clock in by NFC: after Clock In, the next site tag held to the phone (foreground dispatch)
    /// clocks in with that tag and the GPS position. Clock out works as in MileageActivity.
    /// </summary>
    [Activity(Label = "NFCMileageActivity")]
    public class NFCMileageActivity : MileageActivity
    {
        bool waitingForTag = false;

        protected override void OnResume()
        {
            base.OnResume();
            // SingleTop brings the tag back to this instance through OnNewIntent.
            NfcAdapter.GetDefaultAdapter(this).EnableForegroundDispatch(this, PendingIntent.GetActivity(this, 0, new Intent(this, GetType()).AddFlags(ActivityFlags.SingleTop), 0), null, null);
        }

        protected override void OnPause()
        {
            NfcAdapter.GetDefaultAdapter(this).DisableForegroundDispatch(this);
            base.OnPause();
        }

        protected override void BtnClockIn_Click(object sender, EventArgs e)
        {
            waitingForTag = true;
            lblTapTag.Visibility = ViewStates.Visible;
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            if (!waitingForTag)
            {
                return;
            }
            // Only the first record of the first NDEF message is read, its payload as ASCII text.
            Android.OS.IParcelable[] rawMessage = intent.GetParcelableArrayExtra(NfcAdapter.ExtraNdefMessages);
            NdefMessage ndefMessage = (NdefMessage)rawMessage[0];
            NdefRecord nfcRecord = ndefMessage.GetRecords()[0];
            nfcTag = Encoding.ASCII.GetString(nfcRecord.GetPayload());
            FetchLocation(true);
        }
    }
}

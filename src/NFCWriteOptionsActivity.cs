/*
 * Lets a supervisor write scan-location tags. FillLocations fetches the site's locations from the
 * patrol_scan_locations web service on a worker thread, then adds one button per location on the
 * UI thread, and each button carries its Location. A tap copies that location's tag string into
 * nfcTag. While the screen is resumed, foreground dispatch sends every tag the phone detects to
 * OnNewIntent, which writes nfcTag onto the tag as a one-record NDEF message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Nfc;
using Android.Nfc.Tech;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelbeRel.Classes;

namespace TelbeRel
{
    /// <summary>
    /// Lists the clocked-in site's scan locations; after one is picked, the next tag held to the
    /// phone gets that location's tag as a MIME record of the guard tour type.
    /// </summary>
    [Activity(Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NFCWriteOptionsActivity : Activity
    {
        private LinearLayout btnLayout;
        private TextView lblMessage;
        private ProgressBar pbLoading;
        /// <summary>
        /// This is the tag string of the last tapped location. It stays null until a button is
        /// tapped, and OnNewIntent writes nothing while it is null or empty.
        /// </summary>
        private string nfcTag;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.NFCWriteOptions);

            btnLayout = FindViewById<LinearLayout>(Resource.Id.btnLayout);
            lblMessage = FindViewById<TextView>(Resource.Id.lblMessage);
            pbLoading = FindViewById<ProgressBar>(Resource.Id.pbLoading);
            Button btnBackToMain = FindViewById<Button>(Resource.Id.btnBackToMain);
            btnBackToMain.Click += BtnBackToMain_Click;

            FillLocations();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Tags held to the phone come to OnNewIntent while this screen is in front.
            PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, new Intent(this, GetType()).AddFlags(ActivityFlags.SingleTop), 0);
            // Null filters and tech lists make this activity receive tags of every kind, not only
            // NDEF ones. SingleTop lets Android hand a tag to this running instance instead of
            // starting a new one.
            NfcAdapter.GetDefaultAdapter(this).EnableForegroundDispatch(this, pendingIntent, null, null);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Android requires foreground dispatch to be disabled in OnPause, which pairs with the
            // enable call in OnResume.
            NfcAdapter.GetDefaultAdapter(this).DisableForegroundDispatch(this);
        }

        private void FillLocations()
        {
            // The preferences are read on the UI thread before the worker starts, so the worker
            // only uses this finished dictionary.
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "guard_id", Utility.GetPreferences("supervisorID") },
                { "site_id", Utility.GetPreferences("siteID") },
                { "patrol_site_id", Utility.GetPreferences("Patrol_siteID") }
            };

            // Buttons from an earlier fill are removed so that no location is listed twice.
            btnLayout.RemoveAllViews();

            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    string url = Utility.GetPreferences("wsspURL") + "patrol_scan_locations";
                    string results = Utility.RunWS(url, parameters);
                    List<JObject> resultsList = JsonConvert.DeserializeObject<List<JObject>>(results);

                    RunOnUiThread(() =>
                    {
                        foreach (JObject location in resultsList)
                        {
                            Button btn = new Button(this);
                            btn.Text = location["patrol_location_name"].ToString();
                            Location loc = new Location();
                            loc.id = location["patrol_location_id"].ToString();
                            loc.name = location["patrol_location_name"].ToString();
                            loc.nfcTag = location["nfc_tag"].ToString();
                            // The Location travels on the button so the click handler knows which
                            // tag to write.
                            btn.Tag = loc;
                            btn.Click += Button_Click;
                            btnLayout.AddView(btn);
                        }
                        pbLoading.Visibility = ViewStates.Gone;
                    });
                }
                catch (Exception)
                {
                    RunOnUiThread(() =>
                    {
                        pbLoading.Visibility = ViewStates.Gone;
                        Toast.MakeText(this, "An error occurred, please try again later", ToastLength.Short).Show();
                    });
                }
            });
        }

        void Button_Click(object sender, EventArgs e)
        {
            Location loc = (Location)((Button)sender).Tag;
            // This replaces any earlier choice and is never cleared after a write. The next tag
            // held to the phone gets this value, and so does every tag after it until another
            // button is tapped.
            nfcTag = loc.nfcTag;
            lblMessage.Text = "Hold an NFC tag to the phone to write " + loc.name;
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // Nothing is written until a location has been picked.
            if (string.IsNullOrEmpty(nfcTag))
            {
                return;
            }

            try
            {
                Tag tag = intent.GetParcelableExtra(NfcAdapter.ExtraTag) as Tag;
                // Encoding.ASCII turns each character outside ASCII into '?'. For example, the tag
                // string A12 becomes the three payload bytes 0x41 0x31 0x32.
                NdefRecord record = NdefRecord.CreateMime("application/vnd.xamarin.dalnetixgt", Encoding.ASCII.GetBytes(nfcTag));
                NdefMessage message = new NdefMessage(new NdefRecord[] { record });

                // Ndef.Get returns null for a tag that is not NDEF-formatted, so Connect then
                // throws and the failure toast shows. The write also throws on a read-only tag or
                // on one too small for the message.
                Ndef ndef = Ndef.Get(tag);
                ndef.Connect();
                ndef.WriteNdefMessage(message);
                ndef.Close();

                Toast.MakeText(this, "Tag written successfully", ToastLength.Short).Show();
            }
            catch (Exception)
            {
                Toast.MakeText(this, "Tag could not be written, please try again", ToastLength.Short).Show();
            }
        }

        private void BtnBackToMain_Click(object sender, EventArgs e)
        {
            Finish();
        }
    }
}

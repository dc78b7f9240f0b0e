using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using TelbeRel.Classes;

namespace TelbeRel
{
    /// <summary>
    /// Shows the checkpoint picked in the guard tour list and stores its tag and id for
    /// DisplayGuardTourTagActivity, which the NFC dispatch opens when the tag is scanned.
    /// </summary>
    [Activity(NoHistory = true, Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait)]
    public class GuardTourTagScanActivity : Activity
    {
        private string sid, psid;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.GuardTourTagScan);

            TextView lblSiteName = FindViewById<TextView>(Resource.Id.lblSiteName);
            TextView lblLocationName = FindViewById<TextView>(Resource.Id.lblLocationName);
            TextView lblLocationDetails = FindViewById<TextView>(Resource.Id.lblLocationDetails);
            lblSiteName.Text = Utility.GetPreferences("siteName");

            sid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("SiteID"));
            psid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("PatrolSiteID"));
            Location location = JsonConvert.DeserializeObject<Location>(Intent.GetStringExtra("LocationData"));

            lblLocationName.Text = location.name;
            lblLocationDetails.Text = location.details;

            // Read back by DisplayGuardTourTagActivity to check the scanned tag and report it.
            Utility.SetPreferences("nfcTag", location.nfcTag);
            Utility.SetPreferences("patrolLocationId", location.id);
        }

        public override void OnBackPressed()
        {
            Intent intent = new Intent(this, typeof(DashboardGuardTourActivity));
            intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
            intent.PutExtra("PatrolSiteID", JsonConvert.SerializeObject(psid));
            Finish();
            StartActivity(intent);
        }
    }
}

/*
 * Collects a free-text report for one patrol site and posts it, together with the supervisor and
 * site ids from preferences, to the save_report endpoint. OnCreate wires the views and decodes the
 * patrol site id from the intent. The submit handler checks the text, throttles repeat taps, then
 * sends the request on a pool thread and returns to the UI thread to hide the loader and show the
 * server's message. On success the screen closes itself; if the request or the parsing of its
 * reply throws, the screen stays open with an alert so the supervisor can try again.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelbeRel
{
    /// <summary>
    /// Sends the supervisor's written report for a patrol site; a sent report clears
    /// Utility.SiteReport, which CheckoutSiteActivity checks before checkout.
    /// </summary>
    [Activity(Label = "AddReportActivity")]
    public class AddReportActivity : Activity
    {
        private EditText txtReport;
        private Button btnSubmitReport;
        private ProgressBar pbLoader;
        /// <summary>
        /// Stays null when the intent has no PatrolSiteID or it fails to decode; the request then
        /// carries a null patrol_site_id.
        /// </summary>
        private string psid = null;
        /// <summary>
        /// Elapsed-realtime milliseconds of the last accepted submit; starting at 0 lets the first
        /// tap through.
        /// </summary>
        private long LastButtonClickTime = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_addreport);

            txtReport = FindViewById<EditText>(Resource.Id.txtReport);
            pbLoader = FindViewById<ProgressBar>(Resource.Id.pbLoader);
            btnSubmitReport = FindViewById<Button>(Resource.Id.btnSubmitReport);
            btnSubmitReport.Click += BtnSubmitReport_Click;

            // JSON-encoded, as SiteReportButtonClickListener sends it.
            if (Intent.HasExtra("PatrolSiteID"))
            {
                try
                {
                    psid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("PatrolSiteID"));
                }
                catch (Exception ex)
                {
                    // Shows the exception text and leaves psid null; the screen still opens.
                    Toast.MakeText(this, ex.ToString(), ToastLength.Short).Show();
                }
            }
        }

        private void BtnSubmitReport_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtReport.Text))
            {
                Toast.MakeText(this, "Please enter your report", ToastLength.Short).Show();
                return;
            }

            // Only an accepted tap starts the 2-second window, so a refused empty report does not
            // block the next try.
            if (SystemClock.ElapsedRealtime() - LastButtonClickTime < 2000)
            {
                return;
            }
            LastButtonClickTime = SystemClock.ElapsedRealtime();

            // The parameters, including the report text, are read here on the UI thread before the
            // background task starts, since views are only touched from the UI thread.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["guard_id"] = Utility.GetPreferences("supervisorID");
            parameters["site_id"] = Utility.GetPreferences("siteID");
            parameters["patrol_site_id"] = psid;
            parameters["report"] = txtReport.Text;

            pbLoader.Visibility = ViewStates.Visible;
            _ = Task.Run(() =>
            {
                try
                {
                    string url = Utility.GetPreferences("wsspURL") + "save_report";
                    string finalResult = Utility.RunWS(url, parameters);
                    JObject result = JsonConvert.DeserializeObject<JObject>(finalResult);

                    // A reply without msg or status throws here and ends in the catch below.
                    string message = result["msg"].ToString();
                    string status = result["status"].ToString();
                    RunOnUiThread(() =>
                    {
                        pbLoader.Visibility = ViewStates.Gone;
                        Toast.MakeText(this, message, ToastLength.Short).Show();
                        // Any status other than the exact string "False" counts as success, for
                        // example "True".
                        if (status != "False")
                        {
                            // The report is in, so checkout no longer asks for it.
                            Utility.SiteReport = false;
                            Finish();
                        }
                    });
                }
                catch (Exception)
                {
                    RunOnUiThread(() =>
                    {
                        pbLoader.Visibility = ViewStates.Gone;
                        ShowAlert("An error occurred, please try again later");
                    });
                }
            });
        }

        private void ShowAlert(string msg)
        {
            // The dialog carries only the message and no buttons.
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetMessage(msg);
            alert.Show();
        }
    }
}

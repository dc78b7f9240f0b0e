/*
 * Walks through the agreements returned by the agreements service. LoadAgreements fetches them
 * once into agreements, and index marks the one on screen. Each sign sends that agreement's ID and
 * the typed signature to sign_agreement, and only a True status moves index on. ShowAgreement both
 * shows the current agreement and ends the flow, opening the Dashboard once index passes the last
 * one or the data list is null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelbeRel.Classes;

namespace TelbeRel
{
    /// <summary>
    /// Opened after login when agreements are unsigned: shows them one at a time and signs each;
    /// after the last one the Dashboard opens.
    /// </summary>
    [Activity(Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SupervisorAgreementActivity : Activity
    {
        TextView txtAgreement;
        EditText txtSignature;
        Button btnSign;
        ProgressBar pbLoading;
        AgreementData agreements;
        /// <summary>
        /// This is the position in agreements.data of the agreement on screen. It grows only after
        /// a successful sign, so after a failure the same agreement stays up to be signed again.
        /// </summary>
        int index = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_supervisoragreement);

            txtAgreement = FindViewById<TextView>(Resource.Id.txtAgreement);
            txtSignature = FindViewById<EditText>(Resource.Id.txtSignature);
            pbLoading = FindViewById<ProgressBar>(Resource.Id.pbLoading);
            btnSign = FindViewById<Button>(Resource.Id.btnSign);
            btnSign.Click += BtnSign_Click;

            LoadAgreements();
        }

        private void LoadAgreements()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["guard_id"] = Utility.GetPreferences("supervisorID");

            Task.Run(() =>
            {
                try
                {
                    string url = Utility.GetPreferences("wsspURL") + "agreements";
                    string result = Utility.RunWS(url, parameters);
                    // When data comes back null or empty, ShowAgreement goes straight to the
                    // Dashboard.
                    agreements = JsonConvert.DeserializeObject<AgreementData>(result);

                    RunOnUiThread(() =>
                    {
                        pbLoading.Visibility = ViewStates.Gone;
                        ShowAgreement();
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

        /// <summary>
        /// Shows the agreement at index, or opens the Dashboard when none is left.
        /// </summary>
        private void ShowAgreement()
        {
            // For example, with two agreements the first sign moves index to 1 and shows the
            // second. The next sign moves index to 2, which equals Count, so the Dashboard opens.
            if (agreements.data == null || index >= agreements.data.Count)
            {
                // Finishing this screen means Back from the Dashboard does not return to signing.
                Finish();
                StartActivity(typeof(DashboardActivity));
                return;
            }

            txtAgreement.Text = agreements.data[index].agreement;
            // The box is emptied so that each agreement needs its own signature typed in.
            txtSignature.Text = "";
        }

        private void BtnSign_Click(object sender, EventArgs e)
        {
            // The signature is kept in Utility's static field as well as sent, so it outlives this
            // screen.
            Utility.agreementsignature = txtSignature.Text;
            if (string.IsNullOrEmpty(Utility.agreementsignature))
            {
                Toast.MakeText(this, "Please sign the agreement", ToastLength.Short).Show();
                return;
            }

            // The button stays disabled while the request runs, so a second tap cannot send the
            // same agreement again. Both callbacks enable it again.
            btnSign.Enabled = false;
            pbLoading.Visibility = ViewStates.Visible;

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["guard_id"] = Utility.GetPreferences("supervisorID");
            parameters["agreement_id"] = agreements.data[index].agreement_id;
            parameters["signature"] = Utility.agreementsignature;

            Task.Run(() =>
            {
                try
                {
                    string url = Utility.GetPreferences("wsspURL") + "sign_agreement";
                    string result = Utility.RunWS(url, parameters);
                    JObject jobj = JsonConvert.DeserializeObject<JObject>(result);

                    RunOnUiThread(() =>
                    {
                        pbLoading.Visibility = ViewStates.Gone;
                        btnSign.Enabled = true;
                        // Only the exact text True counts. A JSON true and the string True both
                        // render as True.
                        if (jobj["status"].ToString() == "True")
                        {
                            index++;
                            ShowAgreement();
                        }
                        else
                        {
                            Toast.MakeText(this, jobj["msg"].ToString(), ToastLength.Short).Show();
                        }
                    });
                }
                catch (Exception)
                {
                    RunOnUiThread(() =>
                    {
                        pbLoading.Visibility = ViewStates.Gone;
                        btnSign.Enabled = true;
                        Toast.MakeText(this, "An error occurred, please try again later", ToastLength.Short).Show();
                    });
                }
            });
        }
    }
}

/*
 * Lets a supervisor add a new infraction, or edit one passed in, for a guard chosen from a
 * spinner, and sends it to the web service. OnCreate fetches the guard list first, because
 * guardNames only exists once AccessGuardList has run. It then reads the site ID and, for an edit,
 * fills the fields and selects the guard. Picking a spinner item sets emp_id through guarddict,
 * and the submit handler checks emp_id before posting on a background task. A JSON reply, or a
 * confirmed back press, finishes this screen and opens the infraction list for the same site ID.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelbeRel.Classes;
using System;
using System.Collections.Generic;

using System.Linq;
using System.Threading.Tasks;

namespace TelbeRel
{
    [Activity(Label = "AddVehicleActivity", ScreenOrientation = ScreenOrientation.Landscape)]
    public class AddInfractionActivity : Activity
    {

        // variable declaration
        //spinner field  
        private Spinner Spinner;
        private TextView lblLabel;
        private EditText txtInfraction, txtComents;
        private ProgressBar pbLoader;
        private Button btnSubmit;
        /// <summary>
        /// Maps guard display name to guard ID; names are the keys, so a guard whose name is
        /// already listed is shown with its ID after the name.
        /// </summary>
        private Dictionary<string, string> guarddict = new Dictionary<string, string>();
        private List<System.Collections.Generic.KeyValuePair<string, string>> guards;

        /// <summary>
        /// Spinner items, in the same order as guarddict's keys, so a spinner position also indexes
        /// guarddict.Values; the edit path relies on this to select the guard.
        /// </summary>
        private List<string> guardNames;
        /// <summary>
        /// ID of the selected guard, set by spinner_ItemSelected; null until the spinner reports a
        /// selection, and "0" for the placeholder row.
        /// </summary>
        private string emp_id;
        /// <summary>
        /// Site ID used when reopening the infraction list; read from the SiteID extra, then
        /// replaced by the edited infraction's site when there is one.
        /// </summary>
        private string sid;
        /// <summary>
        /// ID of the infraction being edited; stays null for a new record and is sent as
        /// infraction_id either way.
        /// </summary>
        private string infractionid;
        Infraction infObject;

        //oncreate method
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AddInfractionActivity);
            try
            {
                //Create method call for list
                AccessGuardList();

                // AccessGuardList has already run its web request on the calling thread, so
                // guardNames is filled before the adapter below is built from it.
                pbLoader = FindViewById<ProgressBar>(Resource.Id.progressbar);
                //mapping of spinner id
                Spinner = FindViewById<Spinner>(Resource.Id.sItemGuardName);
                // Every selection change updates emp_id, which the submit handler validates and
                // sends.
                Spinner.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected);

                //data binding to spinner  
                var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, guardNames);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                Spinner.Adapter = adapter;
                //assign variables with controls
                lblLabel = FindViewById<TextView>(Resource.Id.lblLabel);
                txtInfraction = FindViewById<EditText>(Resource.Id.txtInfraction);
                txtComents = FindViewById<EditText>(Resource.Id.txtComents);
                btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
                btnSubmit.Click += BtnSubmit_Click;

                if (Intent.HasExtra("SiteID"))
                {
                    try
                    {
                        // The extra holds a JSON-encoded string, the same encoding this screen
                        // uses when it opens the list, so it is deserialized rather than read raw;
                        // a bad value shows a toast and leaves sid null.
                        sid = JsonConvert.DeserializeObject<string>(Intent.GetStringExtra("SiteID"));
                    }
                    catch (Exception ex)
                    {
                        Toast.MakeText(this, ex.ToString(), ToastLength.Long).Show();
                    }
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.ToString(), ToastLength.Long).Show();
            }

            //for edit
            if (Intent.HasExtra("InfractionObj"))
            {


                try
                {

                    // The edit path runs after the spinner is bound, so the guard can be selected
                    // by position.
                    infObject = JsonConvert.DeserializeObject<Infraction>(Intent.GetStringExtra("InfractionObj"));

                    if( infObject != null){
                        // The infraction text is copied only when the object carries an ID;
                        // comments, ID and site are copied regardless.
                        if (!string.IsNullOrEmpty(infObject.infracttionID))
                        {
                            txtInfraction.Text = infObject.infraction;
                        }

                        txtComents.Text = infObject.comments;
                        infractionid = infObject.infracttionID;
                        // Overrides any SiteID extra read above.
                        sid = infObject.siteID;
                        string key = guarddict.FirstOrDefault(x => x.Value == infObject.guardID).Key;
                        // Values and spinner items come from the same dictionary, so their
                        // positions match. For example, with "Select Guard"→0, "Ali"→7 and
                        // "Ben"→9, guard 9 gives index 2. An ID not in the list gives -1.
                        var idx = guarddict.Values.ToList().IndexOf(infObject.guardID);
                        Spinner.SetSelection(idx);
                        lblLabel.Text = "Edit Infraction";
                    }
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.ToString(), ToastLength.Long).Show();
                }

            }
        }

        //method to access name list
        private void AccessGuardList()
        {
            try
            {
                // The guards endpoint is asked with the supervisor ID under the guard_id key and
                // the stored site ID.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("guard_id", Utility.GetPreferences("supervisorID"));
                parameters.Add("site_id", Utility.GetPreferences("siteID"));
                var url = Utility.GetPreferences("wsspURL") + "guards";
                var result = Utility.RunWS(url, parameters);

                // A reply that is not a JSON array throws into the catch below, which shows the
                // exception text in a toast.
                List<JObject> listItems = JsonConvert.DeserializeObject<List<JObject>>(result);

                // The placeholder is added only to an empty dictionary. It is therefore the first
                // entry, spinner position 0, and maps to "0", which submit rejects.
                if (guarddict.Count == 0)
                {
                    guarddict.Add("Select Guard", "0");
                }
                foreach (var item in listItems)
                {
                    string name = item["name"].ToString();
                    // For example, a second "Ali" with guard_id 12 becomes "Ali (12)". If that
                    // suffixed name is also taken, Add throws and the rest of the list is skipped.
                    if (guarddict.ContainsKey(name))
                    {
                        name += " (" + item["guard_id"].ToString() + ")";
                    }
                    guarddict.Add(name, item["guard_id"].ToString());
                    guards = new List<System.Collections.Generic.KeyValuePair<string, string>>();
                    guards.Add(new System.Collections.Generic.KeyValuePair<string, string>(item["name"].ToString(), item["guard_id"].ToString()));
                }
                // Keys are copied in the dictionary's enumeration order, which becomes the order
                // the spinner shows.
                guardNames = new List<string>();
                foreach (var item in guarddict)
                {
                    // append all keys (names) to the new List
                    guardNames.Add(item.Key);
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.ToString(), ToastLength.Long).Show();
            }
        }

        //spinner method
        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            string item = spinner.GetItemAtPosition(e.Position).ToString();
            // The spinner items are guarddict's keys, so this lookup finds the guard's ID; the
            // placeholder row yields "0".
            emp_id = guarddict[item].ToString();
            string toast = string.Format("The Id of Guard {0} is {1}", spinner.GetItemAtPosition(e.Position), guarddict[item].ToString());
        }

        //submit button click event
        private void BtnSubmit_Click(object sender, EventArgs e)
        {

            // Disabled first so repeated taps cannot send the form twice; each early return below
            // enables it again.
            btnSubmit.Enabled = false;

            RunOnUiThread(() =>
            {
                pbLoader.Visibility = ViewStates.Visible;
            });
            try
            {
                //string declaration
                string value = String.Empty;
                string finalResult = string.Empty;
                string result = string.Empty;
                string key = string.Empty;
                string infraction = string.Empty;
                string comments = string.Empty;
                infraction = txtInfraction.Text;
                comments = txtComents.Text;

                // null means no selection has been reported yet, and "0" is the placeholder row.
                if (emp_id == "" || emp_id == "0" || emp_id == null)
                {
                    RunOnUiThread(() =>
                    {
                        ShowAlert("Please Select Guard From Dropdown");
                        pbLoader.Visibility = ViewStates.Gone;
                    });

                    btnSubmit.Enabled = true;
                    txtInfraction.Enabled = true;
                    txtComents.Enabled = true;
                    return;
                }

                // Only empty text fails; text made only of spaces, such as "  ", passes.
                if (txtInfraction.Text.ToString() == "" || txtInfraction.Text.ToString() == null)
                {
                    RunOnUiThread(() =>
                    {
                        ShowAlert("Please Enter Infraction First");
                        pbLoader.Visibility = ViewStates.Gone;
                    });

                    btnSubmit.Enabled = true;
                    txtInfraction.Enabled = true;
                    txtComents.Enabled = true;
                    return;
                }

                if (txtComents.Text.ToString() == "" || txtComents.Text.ToString() == null)
                {
                    RunOnUiThread(() =>
                    {
                        ShowAlert("Please Enter Comments First");
                        pbLoader.Visibility = ViewStates.Gone;
                    });

                    btnSubmit.Enabled = true;
                    txtInfraction.Enabled = true;
                    txtComents.Enabled = true;
                    return;
                }

                // The request fields are supervisor, patrol site and site from preferences, then
                // the chosen guard as employee_id, the two texts and infraction_id.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("guard_id", Utility.GetPreferences("supervisorID"));
                parameters.Add("patrol_site_id", Utility.GetPreferences("Patrol_siteID"));
                parameters.Add("site_id", Utility.GetPreferences("siteID"));
                parameters.Add("employee_id", emp_id);
                parameters.Add("infraction", infraction);
                parameters.Add("comments", comments);
                parameters.Add("infraction_id", infractionid);
                // The request runs on a background task; the button stays disabled until the
                // activity is replaced, or until a failed request enables it again.
                Task.Run(() =>
                {
                    try
                    {

                        var url = Utility.GetPreferences("wsspURL") + "manage_infraction";

                        // The string returned here must parse as a JSON object for the check
                        // below.
                        finalResult = Utility.RunWS(url, parameters);

                        JObject message = JsonConvert.DeserializeObject<JObject>(finalResult);

                        // Any JSON reply counts as done, and the list is reopened for the site;
                        // its "msg" text is shown whatever it says. An empty reply or a failed
                        // request keeps the form open.
                        if (message != null)
                        {
                            // A reply without "msg" throws here and falls to the catch below,
                            // which shows the error alert and enables the button again.
                            string toastmsg = message["msg"].ToString();
                            Intent intent = new Intent(this, typeof(InfractionListActivity));
                            // The site ID is sent JSON-encoded, matching how OnCreate reads
                            // SiteID.
                            intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
                            this.Finish();
                            this.StartActivity(intent);
                            RunOnUiThread(() =>
                            {
                                pbLoader.Visibility = ViewStates.Gone;
                                Toast.MakeText(this, toastmsg, ToastLength.Long).Show();
                            });
                        }
                        else
                        {
                            RunOnUiThread(() =>
                            {
                                pbLoader.Visibility = ViewStates.Gone;
                                btnSubmit.Enabled = true;
                                ShowAlert("An error occurred, please try again later");
                            });
                        }

                    }
                    catch (Exception ex)
                    {
                        RunOnUiThread(() =>
                        {
                            pbLoader.Visibility = ViewStates.Gone;
                            btnSubmit.Enabled = true;
                            ShowAlert("An error occurred, please try again later");
                        });
                    }
                });
            }
            catch (Exception ex)
            {

            }


        }

        //on back pressed event
        public override void OnBackPressed()
        {


            try
            {
                // The base back behaviour is never called, so the screen closes only through Yes,
                // which reopens the list for sid; Cancel just dismisses the dialog.
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle("Are You Sure You Want To Leave?");
                alert.SetPositiveButton("Yes", (senderAlert, args) =>
                {
                    // Navigation runs on a background task, and any exception there is discarded.
                    Task.Run(() =>
                    {
                        try
                        {
                            Intent intent = new Intent(this, typeof(InfractionListActivity));
                            intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
                            Finish();
                            this.StartActivity(intent);
                        }
                        catch (Exception ex)
                        { }
                    });
                });

                alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                {

                });

                Dialog dialog = alert.Create();
                dialog.Show();
            }
            catch (Exception ex)
            {
            }
        }

        //alert method
        private void ShowAlert(string msg)
        {
            // A message-only dialog with no buttons, used for the validation and request errors
            // above.
            Android.App.AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetMessage(msg);
            alert.Show();
        }

    }
}

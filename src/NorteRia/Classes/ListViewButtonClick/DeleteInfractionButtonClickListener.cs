/*
 * Handles the delete button on one infraction row: after the user confirms, it asks the web
 * service to remove that infraction and then reopens the infraction list. The constructor captures
 * the row's activity, position, infraction ID and adapter. OnClick uses the position to read the
 * site ID from Global.infractiondict, so the list reopens for the same site. The request runs on a
 * background task, and all user feedback is posted back through RunOnUiThread.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelbeRel;
using TelbeRel.Classes.InfractionList;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NorteRia.Classes.ListViewButtonClick
{
    /// <summary>
    /// Extends Java.Lang.Object so the instance can be handed to Android as a
    /// View.IOnClickListener.
    /// </summary>
    class DeleteInfractionButtonClickListener : Java.Lang.Object, View.IOnClickListener
    {
        //Variable Declaration

        //Activity
        private Activity activity;

        //string
        private string itemid;

        //int
        private int position;

        //Adapter
        private InfractionListAdapter infractionadapter;

        //This object will be used to trigger onclick events on clicked delete button.
        public DeleteInfractionButtonClickListener(Activity activity, int position, string id, InfractionListAdapter avd)
        {
            // One listener is made per row; position must index Global.infractiondict for that
            // same row.
            this.activity = activity;
            itemid = id;
            this.position = position;
            infractionadapter = avd;
        }

        public void OnClick(View v)
        {

            //Variable to store Infraction ID
            string infractionid = sendid(itemid);

            // Read when the button is tapped, before the dialog opens and outside the try below.
            string sid = TelbeRel.Classes.Global.infractiondict[position].siteID;
            //Dialog box constructor
            try
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(activity);
                alert.SetTitle("Are you sure you want to Delete Record?");
                alert.SetPositiveButton("Delete", (senderAlert, args) => {
                    // Only the supervisor ID, under guard_id, and the infraction ID are sent.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("guard_id", Utility.GetPreferences("supervisorID"));
                    parameters.Add("infraction_id", infractionid);
                    Task.Run(() =>
                    {
                        try
                        {
                            string result = string.Empty;
                            string url = Utility.GetPreferences("wsspURL") + "remove_infraction";
                            result = Utility.RunWS(url, parameters);
                            JObject message = JsonConvert.DeserializeObject<JObject>(result);
                            // Only a non-null JSON reply leads on; the list is rebuilt by
                            // restarting its activity with the site ID as a JSON string, matching
                            // how the list reads it. Any other reply or a failed request is told
                            // to the user.
                            if (message != null)
                            {
                                // A reply without "msg" throws here and ends in the catch below,
                                // which shows the generic error toast.
                                string toastmsg = message["msg"].ToString();
                                Intent intent = new Intent(activity, typeof(TelbeRel.InfractionListActivity));
                                intent.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
                                activity.Finish();
                                activity.StartActivity(intent);
                                activity.RunOnUiThread(() =>
                                {
                                    Toast.MakeText(activity, toastmsg, ToastLength.Short).Show();
                                    infractionadapter.NotifyDataSetChanged();
                                });
                            }
                            else
                            {
                                activity.RunOnUiThread(() =>
                                {
                                    Toast.MakeText(activity, "An error occurred, please try again later", ToastLength.Short).Show();
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            activity.RunOnUiThread(() =>
                            {
                                Toast.MakeText(activity, "An error occurred, please try again later", ToastLength.Short).Show();
                            });
                        }
                    });
                });
                alert.SetNegativeButton("Cancel", (senderAlert, args) => {
                });
                Dialog dialog = alert.Create();
                dialog.Show();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Returns the ID unchanged.
        /// </summary>
        public string sendid(string id)
        {
            return id;
        }
    }
}

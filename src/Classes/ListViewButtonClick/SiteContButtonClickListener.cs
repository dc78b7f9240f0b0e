/*
 * Handles a site row's continue button. After a two-second click guard it reads the row's site id,
 * patrol site id, SOS value and report-required flag from Global.dict. It passes each one as a
 * JSON-serialized extra to PetrolingSiteQuestionsActivity, then finishes the current activity and
 * starts that one.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Runtime;
using Android.Views;
using Newtonsoft.Json;
using TelbeRel.Classes.AccessSites;
using System;

namespace TelbeRel.Classes.ListViewButtonClick
{
    class SiteContButtonClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private Activity activity;
        private int position;
        private SiteAdapter siteadapter;
        private long LastButtonClickTime;

        public SiteContButtonClickListener(Activity activity, int id, SiteAdapter avd)
        {
            this.activity = activity;
            this.position = id;
            this.siteadapter = avd;
            LastButtonClickTime = 0;
        }

        //Start Patrolling
        public void OnClick(View v)
        {
            #region For prevent multiple click
            // Clicks within 2000 ms of the last accepted one are ignored, and an ignored click
            // does not reset the timer.
            if (SystemClock.ElapsedRealtime() - LastButtonClickTime < 2000) return;
            LastButtonClickTime = SystemClock.ElapsedRealtime();
            #endregion

            string sid = Global.dict[position].siteID;
            string psid = Global.dict[position].patrolsiteID;
            string sostr = Global.dict[position].site_sos;
            string reportreq = Global.dict[position].reportrequired;

            Intent in1 = new Intent(activity, typeof(PetrolingSiteQuestionsActivity));
            // Every extra is JSON-serialized, so the receiving activity gets a quoted JSON string
            // and has to deserialize it back to a plain string.
            in1.PutExtra("SiteID", JsonConvert.SerializeObject(sid));
            in1.PutExtra("PatrolSiteID", JsonConvert.SerializeObject(psid));
            in1.PutExtra("SiteSOS", JsonConvert.SerializeObject(sostr));
            in1.PutExtra("ReportStatus", JsonConvert.SerializeObject(reportreq));
            // Finishing before starting removes this screen from the back stack, so Back from the
            // questions screen does not return here.
            activity.Finish();
            activity.StartActivity(in1);
        }
    }
}

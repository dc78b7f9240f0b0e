/*
 * Handles a site row's report button. After a two-second click guard it opens AddReportActivity
 * with the row's patrol site id passed as a JSON-serialized extra. The current activity stays open
 * beneath it.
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
    class SiteReportButtonClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private Activity activity;
        private int position;
        private SiteAdapter siteadapter;
        private long LastButtonClickTime;

        public SiteReportButtonClickListener(Activity activity, int id, SiteAdapter avd)
        {
            this.activity = activity;
            this.position = id;
            this.siteadapter = avd;
            LastButtonClickTime = 0;
        }

        //Submit report Patrolling
        public void OnClick(View v)
        {
            #region For prevent multiple click
            if (SystemClock.ElapsedRealtime() - LastButtonClickTime < 2000) return;
            LastButtonClickTime = SystemClock.ElapsedRealtime();
            #endregion

            // Only the patrol site id is passed on. position indexes Global.dict as fixed when the
            // listener was built.
            string psid = Global.dict[position].patrolsiteID;

            Intent intent = new Intent(activity, typeof(AddReportActivity));

            intent.PutExtra("PatrolSiteID", JsonConvert.SerializeObject(psid));

            activity.StartActivity(intent);
        }
    }
}

using Android.App;
using Android.Views;
using Android.Widget;
using TelbeRel.Classes.ListViewButtonClick;
using System.Collections.Generic;

namespace TelbeRel.Classes.AccessSites
{
    /// <summary>
    /// List adapter for the patrol schedule's sites. Each row shows the check-in controls until the
    /// site is checked in, then the on-site controls; its buttons are bound to the row position,
    /// which is also the key into Global.dict.
    /// </summary>
    class SiteAdapter : BaseAdapter<Site>
    {
        List<Site> items;
        Activity context;

        public SiteAdapter(Activity context, List<Site> items) : base()
        {
            this.context = context;
            this.items = items;
        }

        public override long GetItemId(int position)
        {
            // The position doubles as the row id.
            return position;
        }
        public override Site this[int position]
        {
            get { return items[position]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Recycled rows are rebound: every visibility and listener is set again, so nothing from
        /// the row's previous position remains.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Site item = items[position];

            View view = convertView;
            if (view == null) // no view to re-use, create new
                view = context.LayoutInflater.Inflate(Resource.Layout.sitelist_card, null);

            view.FindViewById<TextView>(Resource.Id.user_siteName).Text = item.siteName;

            Button btn_check_in = view.FindViewById<Button>(Resource.Id.btn_check_in);
            TextView tw_waiting = view.FindViewById<TextView>(Resource.Id.tw_waiting);
            Button btn_done = view.FindViewById<Button>(Resource.Id.btn_done);
            Button buttonSMSCheck = view.FindViewById<Button>(Resource.Id.buttonSMSCheck);
            LinearLayout linearLayout3 = view.FindViewById<LinearLayout>(Resource.Id.linearLayout3);
            Button btnAction = view.FindViewById<Button>(Resource.Id.btnAction);

            if (item.petrolCompletedStatus == "1")
            {
                // A completed visit has nothing left to do.
                tw_waiting.Text = "Completed";
                tw_waiting.Visibility = ViewStates.Visible;
                btn_check_in.Visibility = ViewStates.Gone;
                btn_done.Visibility = ViewStates.Gone;
                buttonSMSCheck.Visibility = ViewStates.Gone;
                linearLayout3.Visibility = ViewStates.Gone;
            }
            else if (string.IsNullOrEmpty(item.checkedAt))
            {
                // Not checked in yet: only the check-in controls.
                tw_waiting.Text = string.IsNullOrEmpty(item.checkin_datetime)
                    ? "Waiting for check-in"
                    : "Check-in after " + item.checkin_datetime;
                tw_waiting.Visibility = ViewStates.Visible;
                btn_check_in.Visibility = ViewStates.Visible;
                btn_done.Visibility = ViewStates.Gone;
                buttonSMSCheck.Visibility = ViewStates.Gone;
                linearLayout3.Visibility = ViewStates.Gone;
            }
            else
            {
                // Checked in: questions, report and the action menu.
                tw_waiting.Visibility = ViewStates.Gone;
                btn_check_in.Visibility = ViewStates.Gone;
                btn_done.Visibility = ViewStates.Visible;
                buttonSMSCheck.Visibility = ViewStates.Visible;
                linearLayout3.Visibility = ViewStates.Visible;
            }

            // The position is also the key into Global.dict, so the list and that dictionary must
            // stay in the same order.
            btn_check_in.SetOnClickListener(new SiteCheckinButtonClickListener(context, position, this));
            btn_done.SetOnClickListener(new SiteContButtonClickListener(context, position, this));
            buttonSMSCheck.SetOnClickListener(new SiteReportButtonClickListener(context, position, this));
            btnAction.SetOnClickListener(new ActionButtonClickListener(context, position, this));

            return view;
        }
    }
}

/*
 * Binds a list of AssignSiteItems to list rows. It inflates assignsitelist_card only when no
 * recycled row is passed in, shows each item's Heading, and gives the row's assign button a
 * listener that carries the row position.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using TelbeRel.Classes.ListViewButtonClick;
using System.Collections.Generic;

namespace TelbeRel.Classes
{
    class AssignSiteAdapter : BaseAdapter<AssignSiteItems>
    {
        List<AssignSiteItems> items;
        Activity context;

        public AssignSiteAdapter(Activity context, List<AssignSiteItems> items) : base()
        {

            this.context = context;
            this.items = items;

        }

        public override long GetItemId(int position)
        {
            // The row position is the ID, so IDs run from 0 to Count-1 and follow the list order.
            return position;
        }
        public override AssignSiteItems this[int position]
        {
            get { return items[position]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            AssignSiteItems item = items[position];

            View view = convertView;
            if (view == null) // no view to re-use, create new
                view = context.LayoutInflater.Inflate(Resource.Layout.assignsitelist_card, null);

            view.FindViewById<TextView>(Resource.Id.user_siteName).Text
                = item.Heading;


            var actionImageView =
               (Button)view.FindViewById(Resource.Id.btnSiteAssign);

            // A new listener is attached each time a row is bound, so a recycled row's button
            // always carries its current position. The listener looks up Global.assignsitesdict by
            // that position, so the dictionary keys must match list positions.
            actionImageView.SetOnClickListener(new AssignSiteButtonClickListener(context, position, this));

            return view;
        }

    }
}

/*
 * Binds a list of infraction records to Android list rows. Each row shows a heading, a text line
 * and a date, and gets edit and delete button listeners. Both listeners are given the host
 * activity, the row position and the adapter itself, so they can act on the list and refresh it.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using TelbeRel.Classes.ListViewButtonClick;
using NorteRia.Classes.ListViewButtonClick;

namespace TelbeRel.Classes.InfractionList
{
    class InfractionListAdapter : BaseAdapter<InfractionListItems>
    {
        List<InfractionListItems> items;
        Activity context;
        public InfractionListAdapter(Activity context, List<InfractionListItems> items) : base()
        {
            this.context = context;
            this.items = items;
        }
        /// <summary>
        /// The row position doubles as the item id, so ids shift whenever items are inserted or
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override InfractionListItems this[int position]
        {
            get { return items[position]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }
        /// <summary>
        /// A recycled convertView is reused as it is. Texts and both click listeners are set again
        /// on every call, so a recycled row never keeps the previous item's data or position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            InfractionListItems item = items[position];
            View view = convertView;

            if (view == null) // no view to re-use, create new
                view = context.LayoutInflater.Inflate(Resource.Layout.Infractionlist, null);

            view.FindViewById<TextView>(Resource.Id.infraction_heading).Text = item.Heading;
            view.FindViewById<TextView>(Resource.Id.infraction_text).Text = item.Subheading1;
            view.FindViewById<TextView>(Resource.Id.infraction_date).Text = item.Subheading2;

            ImageButton button_edit_infraction = view.FindViewById<ImageButton>(Resource.Id.button_edit_infraction);
            ImageButton button_delte_infraction = view.FindViewById<ImageButton>(Resource.Id.button_delete_infraction);
            button_edit_infraction.SetOnClickListener(new EditInfractionButtonClickListener(context, position, this));
            // The delete listener also receives the item's infractionID, so it can identify the
            // record itself rather than relying only on the row position.
            button_delte_infraction.SetOnClickListener(new DeleteInfractionButtonClickListener(context, position, items[position].infractionID, this));


            return view;
        }
    }
    /// <summary>
    /// Data for one row: Subheading1 fills the infraction_text field and Subheading2 the
    /// infraction_date field.
    /// </summary>
    class InfractionListItems
    {
        public string infractionID { get; set; }
        public string Heading { get; set; }
        public string Subheading1 { get; set; }
        public string Subheading2 { get; set; }
    }
}

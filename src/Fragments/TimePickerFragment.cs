/*
 * Shows a time picker dialog preset to the current time and to the device's 12- or 24-hour
 * setting, then passes the chosen time to a callback. The callback is set only through
 * NewInstance. The picked hour and minute are combined with today's date and zero seconds before
 * the callback runs.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text.Format;
using Android.Util;
using Android.Widget;

namespace TelbeRel.Fragments
{
    public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public static readonly string TAG = "MyTimePickerFragment";

        /// <summary>
        /// Defaults to an empty delegate, so calling it never throws when no handler was given.
        /// </summary>
        Action<DateTime> timeSelectedHandler = delegate { };

        public static TimePickerFragment NewInstance(Action<DateTime> onTimeSelected)
        {
            TimePickerFragment frag = new TimePickerFragment();
            frag.timeSelectedHandler = onTimeSelected;
            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = DateTime.Now;
            bool is24HourFormat = DateFormat.Is24HourFormat(Activity);

            TimePickerDialog dialog = new TimePickerDialog(
                Activity,
                this,
                currently.Hour,
                currently.Minute,
                is24HourFormat);

            return dialog;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            DateTime currently = DateTime.Now;
            // For example, picking 14:30 at 09:12:45 today yields today's date at 14:30:00.
            DateTime selectedTime = new DateTime(currently.Year, currently.Month, currently.Day,
                                                 hourOfDay, minute, 0);

            Log.Debug(TAG, selectedTime.ToLongTimeString());

            timeSelectedHandler(selectedTime);
        }
    }
}

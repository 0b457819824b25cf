/*
 * Shows a 24-hour time picker seeded from a DateTime and returns the chosen time through a
 * callback, keeping the original date.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.Support
{

    internal class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public const string DefaultTag = "TimePicker";

        private DateTime date;

        private Action<DateTime> supplierRecall;

        public TimePickerFragment() { }

        public TimePickerFragment(DateTime date, Action<DateTime> supplierRecall)
        {
            this.date = date;
            this.supplierRecall = supplierRecall;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new TimePickerDialog(Activity, this, date.Hour, date.Minute, true /*is24HourModeEnabled*/);
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Seconds reset to 0, and year, month and day come from the stored date.
            DateTime time = new DateTime(date.Year, date.Month, date.Day, hourOfDay, minute, 0);
            supplierRecall?.Invoke(time);
        }

        /// <summary>
        /// Dismissed on pause because a recreated fragment comes back through the parameterless
        /// constructor, without the date or the callback.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            Dismiss();
        }
    }
}

using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.Support
{

    internal class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        public const string DefaultTag = "DatePicker";

        private bool onDateSetFired;

        private DateTime date;

        private Action<DateTime> supplierRecall;

        public DatePickerFragment() { }

        /// <summary>
        /// The time of day in date survives the pick; only year, month and day change.
        /// </summary>
        public DatePickerFragment(DateTime date, Action<DateTime> supplierRecall)
        {
            this.date = date;
            this.supplierRecall = supplierRecall;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // DatePickerDialog months start from 0
            return new DatePickerDialog(Activity, this, date.Year, date.Month - 1, date.Day);
        }

        /// <summary>
        /// The guard makes the callback run at most once per fragment, even if the picker reports
        /// the date again.
        /// </summary>
        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            if (!onDateSetFired)
            {
                // The picker month is zero-based, so one is added back; the time of day is kept
                // from the original date.
                supplierRecall?.Invoke(new DateTime(year, monthOfYear + 1, dayOfMonth, date.Hour, date.Minute, date.Second));
                onDateSetFired = true;
            }
        }

        // HACK: Since there doesn't appear to be a way to make a rotation not destroy the DatePickerFragment
        // dismiss the date picker when it's paused, so it will be no longer on the screen when the activity
        // resumes. The reason we don't ever get "OnDateSet" is that we never specify a callback with SetTargetFragment
        public override void OnPause()
        {
            base.OnPause();
            Dismiss();
        }
    }
}

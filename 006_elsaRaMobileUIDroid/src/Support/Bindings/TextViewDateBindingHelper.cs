/*
 * Binds a TextView to a date: the text shows the value in short date form, and a click opens a
 * date picker dialog seeded from the getter.
 */
namespace elsaRa.Mobile.UI.Droid.Support.Bindings
{
    using Android.Views;
    using Android.Widget;
    using Android.App;
    using System;

    internal class TextViewDateBindingHelper : BindingsHelperBase
    {
        public TextViewDateBindingHelper(TextView view, Func<DateTime> getDate, Action<DateTime> setDate, FragmentManager fragmentManager) :
            base(view, getDate, setDate, fragmentManager)
        {
            this.getDateTimeString = () => getDate().ToShortDateString();
            view.Click += this.OnViewClick;
        }

        public void OnViewClick(object sender, EventArgs args)
        {
            // The picker gets the current value and the setter; this method does not itself call
            // UpdateText.
            DialogFragment newFragment = new DatePickerFragment(this.getDateTime(), this.setDateTime);
            newFragment.Show(this.fragmentManager, "DatePicker");
        }
    }
}

/*
 * Binds a TextView to a time of day: the text shows the value in short time form, and a click
 * opens a time picker seeded from the getter.
 */
namespace elsaRa.Mobile.UI.Droid.Support.Bindings
{
    using System;
    using Android.Widget;
    using Android.Views;
    using Android.App;
    using Android.Text;

    internal class TextViewTimeBindingHelper : BindingsHelperBase
    {
        public TextViewTimeBindingHelper(TextView view, Func<DateTime> getTime, Action<DateTime> setTime, FragmentManager fragmentmanager) :
            base(view, getTime, setTime, fragmentmanager)
        {
            // ToShortTimeString follows the current culture, so the same value may show as 14:05
            // or 2:05 PM.
            this.getDateTimeString = () => getTime().ToShortTimeString();
            view.Click += this.OnViewClick;
        }

        public void OnViewClick(object sender, EventArgs args)
        {
            DialogFragment newFragment = new TimePickerFragment(this.getDateTime(), this.setDateTime);
            // The date part of the getter's value is passed along too, since the picker receives
            // the whole DateTime.
            newFragment.Show(this.fragmentManager, "TimePicker");
        }
    }
}

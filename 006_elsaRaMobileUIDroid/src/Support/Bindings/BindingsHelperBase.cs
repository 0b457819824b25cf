/*
 * Holds a TextView, delegates that read and write a DateTime, and a FragmentManager for showing
 * pickers. Subclasses supply the formatting delegate, and UpdateText writes the formatted value
 * into the view.
 */
namespace elsaRa.Mobile.UI.Droid.Support.Bindings
{
    using System;
    using Android.App;
    using Android.Widget;

    internal abstract class BindingsHelperBase
    {
        protected TextView view;
        protected Func<DateTime> getDateTime;
        protected Action<DateTime> setDateTime;
        /// <summary>
        /// Not set by this constructor; each subclass assigns it in its own constructor, and
        /// UpdateText depends on it being set.
        /// </summary>
        protected Func<string> getDateTimeString;
        protected FragmentManager fragmentManager;

        public BindingsHelperBase(TextView view, Func<DateTime> getDateTime, Action<DateTime> setDateTime, FragmentManager fragmentManager)
        {
            this.view = view ?? throw new ArgumentNullException(nameof(view));
            this.getDateTime = getDateTime ?? throw new ArgumentNullException(nameof(getDateTime));
            // setDateTime is the only delegate not null-checked, so it is stored as given and
            // passed on to the picker dialogs.
            this.setDateTime = setDateTime;
            this.fragmentManager = fragmentManager ?? throw new ArgumentNullException(nameof(fragmentManager));
        }

        public void UpdateText()
        {
            this.view.SetTextAsLink(this.getDateTimeString());
        }
    }
}

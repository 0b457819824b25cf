using Android.Views;

// This class converts some common types such as Boolean Visible and hides it behind an extension
// we can then invoke the method and easily translate the results in to the view parameters we are
// seeking

namespace elsaRa.Mobile.UI.Droid.Support
{
    static partial class ValueConverters
    {
        /// <summary>
        /// True gives Visible; false gives Gone, so the view takes no layout space.
        /// </summary>
        public static ViewStates BoolToVisibility(this bool visible)
        {
            return visible ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}

/*
 * Adds an extension that hides a TextView when its text is null, empty or whitespace, and shows it
 * otherwise.
 */
using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal static class Extensions
    {
        public static void SetVisibility(this TextView textView)
        {
            // Gone also frees the view's layout space, unlike Invisible.
            textView.Visibility = string.IsNullOrWhiteSpace(textView.Text) ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
        }
    }
}

/*
 * Hides the soft keyboard for the window holding the given view, using that view's window token.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class KeyboardHelper
    {
        public static void HideSoftKeyboard(Activity activity, View view)
        {
            InputMethodManager imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }
    }
}

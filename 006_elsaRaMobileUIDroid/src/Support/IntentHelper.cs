/*
 * Reports whether any activity on the device can handle an intent, by counting the matches the
 * package manager resolves for it.
 */
using Android.App;
using Android.Content;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class IntentHelper
    {
        public static bool IntentExists(Activity activity, Intent intent)
        {
            return activity.PackageManager.QueryIntentActivities(intent, 0).Count > 0;
        }
    }
}

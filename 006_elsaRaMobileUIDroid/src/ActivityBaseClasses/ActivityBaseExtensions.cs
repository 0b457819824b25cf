using Android.App;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ActivityBaseClasses
{
    /// <summary>
    /// Extension methods for the ActivityBase class.
    /// </summary>
    internal static class ActivityBaseExtensions
    {
        /// <summary>
        /// Sets the activity title according to the connection state
        /// </summary>
        internal static void SetTitle(this Activity activity, bool online)
        {
            // The offline suffix is added once and removed when back online. Example: with suffix
            // S, "Jobs" offline becomes "Jobs"+S. A second offline call leaves it unchanged, and
            // the next online call restores "Jobs".
            string suffix = activity.Resources.GetString(Resource.String.connectionStateOffline);
            if (!online)
            {
                // A null title is left untouched.
                if (activity.Title != null && !activity.Title.EndsWith(suffix))
                {
                    activity.Title += suffix;
                }
            }
            else if (activity.Title != null && activity.Title.EndsWith(suffix))
            {
                int indexOfSuffix = activity.Title.IndexOf(suffix);
                // Remove drops everything from the suffix onward.
                activity.Title = activity.Title.Remove(indexOfSuffix);
            }
        }

        /// <summary>
        /// Show a requests-in-progress icon on the activity.
        /// </summary>
        /// <param name="activity">The activity.</param>
        internal static void CreateTransactionErrorIndicator<TActivity>(this TActivity activity)
            where TActivity : Activity, IHasSession
        {
            // The session must not be null here. The indicator is only created when the mobile
            // system options enable it.
            if (!SessionLocator.GetSession(false).MobileSystemOptions.ShowErrorIndicator) return;

            var indicator = new TransactionErrorIndicator();
            indicator.CreateIndicatorForActivity(activity);
        }
    }
}

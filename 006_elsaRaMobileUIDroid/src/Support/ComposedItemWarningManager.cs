/*
 * Turns two item-search events into warning dialogs. Each handler has the event-handler signature
 * for ItemSearchEventArgs, moves onto the activity's UI thread, and shows the searched item's
 * number with a localised warning text. The activity passed to the constructor is held for both
 * handlers and must not be null.
 */
using System;
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;

namespace elsaRa.Mobile.UI.Droid.Support
{
    public class ComposedItemWarningManager
    {
        private readonly Activity activity;

        public ComposedItemWarningManager(Activity activity)
        {
            this.activity = activity ?? throw new NullReferenceException("activity");
        }

        public void ShowItemIsDisassembledMessage(object sender, ItemSearchEventArgs args)
        {
            // RunOnUiThread lets the handler be raised from any thread, because the dialog has to
            // be built on the thread that owns the views.
            activity.RunOnUiThread(() =>
            {
                DialogHelper.ShowWarning(activity, args.Item.ItemNo, activity.Resources.GetString(Resource.String.ComposedItemWarning));
            });
        }

        public void ShowNonUniqueItemCannotBeUsedToIdentifyComposedItemMessage(object sender, ItemSearchEventArgs args)
        {
            activity.RunOnUiThread(() =>
            {
                DialogHelper.ShowWarning(activity, args.Item.ItemNo, activity.Resources.GetString(Resource.String.ComposedItemMultipleError));
            });
        }
    }
}

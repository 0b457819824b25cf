/*
 * Adds a full-size error banner over an activity's content when its session reports transaction
 * errors, and plays an error sound. CreateIndicatorForActivity first removes any banner it finds,
 * so repeated calls do not stack banners. The banner's error button opens TransactionsActivity,
 * and its collapse button only hides the banner. The activity and banner views are kept in fields,
 * so one instance serves one activity at a time.
 */
using System;

using Android.App;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.App.Transactions;
using elsaRa.Mobile.UI.Droid.Utilities;

using SC = elsaRa.Mobile.AppBusinessServices.Constants;

namespace elsaRa.Mobile.UI.Droid.Support
{

    class TransactionErrorIndicator
    {
        private Activity activity;

        private View layError;
        private Button btnError;
        private Button btnCollapse;

        public void CreateIndicatorForActivity<TActivity>(TActivity activity)
            where TActivity : Activity, IHasSession
        {
            // A null activity throws, while a null session silently shows nothing.
            if (activity == null)
            {
                throw new NullReferenceException("activity");
            }

            if (activity.Session == null)
            {
                return;
            }

            var rootView = activity.FindViewById(global::Android.Resource.Id.Content) as ViewGroup;

            if (rootView != null)
            {
                this.activity = (Activity)activity;

                // Runs before the error check, so a banner from an earlier call disappears once
                // the errors are cleared.
                RemoveExistingIndicator(rootView);

                if (activity.Session.CheckTransactionErrors())
                {
                    var view = activity.LayoutInflater.Inflate(Resource.Layout.view_transaction_error_indicator, null);

                    // Set before AddView because the view was inflated without a parent and so has
                    // no layout parameters of its own.
                    view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                    rootView.AddView(view);

                    this.btnError = view.NullCheckFindViewByID<Button>(Resource.Id.btnError);
                    this.btnError.Click += btnError_Click;

                    this.btnCollapse = view.NullCheckFindViewByID<Button>(Resource.Id.btnCollapse);
                    this.btnCollapse.Click += btnCollapse_Click;

                    this.layError = view.NullCheckFindViewByID<View>(Resource.Id.layError);

                    //Pop sound if error detected
                    SoundPlayer.PlaySound(activity, SC.SoundType.BeepTransactionError);
                }
            }
        }

        private void RemoveExistingIndicator(ViewGroup rootView)
        {
            var existingIndicator = rootView.FindViewById(Resource.Id.layError);

            if (existingIndicator != null)
            {
                rootView.RemoveView(existingIndicator);
            }
        }

        private void btnCollapse_Click(object sender, EventArgs e)
        {
            // Only hides the banner; it stays in the view tree until the next
            // CreateIndicatorForActivity call removes it.
            this.layError.Visibility = ViewStates.Gone;
        }

        private void btnError_Click(object sender, EventArgs e)
        {
            this.activity.StartActivity(typeof(TransactionsActivity));

            // Hidden after the activity is started, so the banner is gone when the user returns.
            this.layError.Visibility = ViewStates.Gone;
        }
    }
}

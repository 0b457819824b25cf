/*
 * Shows one fitter booking item as three tabs (parts, hours, faults and photos) that all work on a
 * single FitterBookingItemController. OnCreate takes the controller from a task fragment found by
 * tag, creating and initializing one only if none is stored there yet, then subscribes to its
 * messages and builds the tabs. TabManager asks GetFragment for each tab's fragment, and fragments
 * that report to this activity through IFragmentActivity receive the controller in
 * InitializeFragment. On each resume, booking and item ids passed in the intent are used once to
 * load the item, and the controller then raises a form state change.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.FitterBookings;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    [Activity(Label="@string/Item", WindowSoftInputMode=SoftInput.StateAlwaysHidden)]
    internal class FitterBookingItemActivity : ActivityBase, IFragmentActivity
    {
        /// <summary>
        /// Intent extra keys for the booking and item record ids; CheckIntent loads an item only
        /// when both are present and non-empty.
        /// </summary>
        public const string BookingKey = "Booking";
        public const string ItemKey = "Item";

        /// <summary>
        /// Tab tags given to TabManager; GetFragment maps each one back to its fragment type, so a
        /// new tab needs both a tag here and a case there.
        /// </summary>
        private const string FitterBookingItemPartsFragmentTag = "FitterBookingItemPartsFragment";
        private const string FitterBookingItemLabourFragmentTag = "FitterBookingItemLabourFragment";
        private const string FitterBookingItemFaultsFragmentTag = "FitterBookingItemFaultsFragment";

        private FitterBookingItemTaskFragment taskFragment;
        private FitterBookingItemController controller;
        private TabManager tabManager;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The Home item is the action bar's up arrow enabled in OnCreate, and it just closes
            // this activity.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        #region IFragmentActivity Members

        public void InitializeFragment(Fragment fragment)
        {
            // Each tab type gets the same controller instance; any other fragment type is ignored
            // and receives nothing.
            if (fragment is FitterBookingItemPartsFragment)
            {
                ((FitterBookingItemPartsFragment)fragment).Init(controller);
                return;
            }

            if (fragment is FitterBookingItemLabourFragment)
            {
                ((FitterBookingItemLabourFragment)fragment).Init(controller);
                return;
            }

            if (fragment is FitterBookingItemFaultsFragment)
            {
                ((FitterBookingItemFaultsFragment)fragment).Init(controller);
                return;
            }
        }

        #endregion

        #region Base Methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = TaskFragment.GetFragment<FitterBookingItemTaskFragment>(FragmentManager, "FitterBookingItemTaskFragment");

            // Initialize runs only for a newly created controller; a controller already stored on
            // the task fragment is reused as it is, with its loaded state.
            if (taskFragment.Controller == null)
            {
                controller = new FitterBookingItemController(Session);
                controller.Initialize();
                taskFragment.Controller = controller;
            } 
            else
            {
                controller = taskFragment.Controller;
            }

            // Paired with the removal in OnDestroy, so a reused controller does not keep calling
            // into an activity that has been destroyed.
            controller.ShowMessage += controller_ShowMessage;

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetupTabs();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The intent is checked before the state change is raised, so the load request is
            // already queued when listeners refresh.
            CheckIntent();
            controller.RaiseFormStateChanged();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
                controller.ShowMessage -= controller_ShowMessage;
        }

        #endregion

        #region Private Methods

        private void SetupTabs()
        {
            tabManager = new TabManager(this, GetFragment, 1);

            tabManager.AddFragment(Resource.String.Parts, FitterBookingItemPartsFragmentTag);
            tabManager.AddFragment(Resource.String.Hours, FitterBookingItemLabourFragmentTag);
            tabManager.AddFragment(Resource.String.FaultsAndPhotos, FitterBookingItemFaultsFragmentTag);
        }

        private Fragment GetFragment(string fragmentTag)
        {
            switch (fragmentTag)
            {
                case FitterBookingItemPartsFragmentTag: return new FitterBookingItemPartsFragment();
                case FitterBookingItemLabourFragmentTag: return new FitterBookingItemLabourFragment();
                case FitterBookingItemFaultsFragmentTag: return new FitterBookingItemFaultsFragment();
            }
            // An unknown tag yields null rather than an exception.
            return null;
        }

        private void CheckIntent()
        {
            string bookingRecId = Intent.GetStringExtra(BookingKey);
            string itemRecId = Intent.GetStringExtra(ItemKey);

            if (!string.IsNullOrEmpty(itemRecId) && !string.IsNullOrEmpty(bookingRecId))
            {
                // The extras are removed before loading, so a later OnResume on the same intent
                // does not load the item again.
                Intent.RemoveExtra(ItemKey);
                Intent.RemoveExtra(BookingKey);
                RunOnUiThread(() => controller.LoadItem(bookingRecId, itemRecId));
            }
        }

        private void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            // The dialog is shown through RunOnUiThread, so the event can be raised from any
            // thread.
            RunOnUiThread(() =>
            {
                string caption = Resources.GetString(Resource.String.AppTitle);
                DialogHelper.ShowMessage(this, caption, e);
            });
        }

        #endregion
    }
}

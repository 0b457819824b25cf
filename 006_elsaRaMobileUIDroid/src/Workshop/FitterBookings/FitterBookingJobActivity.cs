/*
 * Drives one booking through its tabs around a FitterBookingJobController kept in a retained task
 * fragment. OnCreate reuses or creates the controller, loads the booking named in the intent
 * unless it is already the one held, and only then subscribes to the controller's events.
 * RefreshTabs shows the first one, two or all tags of Tags according to the booking's state and
 * selects the tab named by a state change event. Fragments get the controller through
 * InitializeFragment.
 */
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using static elsaRa.Mobile.Core.Workshop.FitterBookings.FitterBookingJobController;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    /// <summary>
    /// One booking's job, opened from the booking list with the booking's record id: the booking
    /// details and the arrival on site, then its items, then the off-site time and the signature
    /// that complete it. The tabs open in that order as the booking moves on.
    /// </summary>
    [Activity(Label = "@string/FitterBooking", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class FitterBookingJobActivity : ActivityBase, IFragmentActivity
    {
        public const string BookingRecIdKey = "BookingRecId";

        private const string DetailsTag = "FitterBookingJobDetails";
        private const string ItemsTag = "FitterBookingJobItems";
        private const string OffsiteTag = "FitterBookingOffsite";
        private const string SignatureTag = "FitterBookingSignature";

        /// <summary>
        /// The order matches the order the tabs are added in, because RefreshTabs shows a leading
        /// run of this array.
        /// </summary>
        private static readonly string[] Tags = { DetailsTag, ItemsTag, OffsiteTag, SignatureTag };

        private FitterBookingJobTaskFragment taskFragment;
        private FitterBookingJobController controller;
        private TabManager tabManager;
        /// <summary>
        /// Count of tabs shown; it avoids redrawing the tabs when a state change does not alter it.
        /// </summary>
        private int visibleTabs;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public void InitializeFragment(Fragment fragment)
        {
            switch (fragment)
            {
                case FitterBookingJobDetailsFragment f: f.Init(controller); break;
                case FitterBookingJobItemsFragment f: f.Init(controller); break;
                case FitterBookingOffsiteFragment f: f.Init(controller); break;
                case FitterBookingSignatureFragment f: f.Init(controller); break;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The task fragment survives re-creation, so an existing controller keeps its loaded
            // booking and state.
            taskFragment = TaskFragment.GetFragment<FitterBookingJobTaskFragment>(FragmentManager, FitterBookingJobTaskFragment.FragmentTag);

            if (taskFragment.Controller == null)
            {
                controller = new FitterBookingJobController(Session);
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // A booking other than the one in progress is loaded afresh; the one in progress
            // carries on from its saved state.
            var bookingRecId = Intent.GetStringExtra(BookingRecIdKey);
            // A missing or empty record id leaves the held booking as it is.
            if (!string.IsNullOrEmpty(bookingRecId) && bookingRecId != controller.State.BookingRecId)
            {
                controller.LoadBooking(bookingRecId);
                controller.SaveState();
            }

            // Subscribing after loading means LoadBooking's own events do not reach this activity;
            // the explicit RefreshTabs at the end covers that.
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ShowMessage += controller_ShowMessage;

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(Resource.String.FitterBooking, DetailsTag);
            tabManager.AddFragment(Resource.String.Items, ItemsTag);
            tabManager.AddFragment(Resource.String.OffSite, OffsiteTag);
            tabManager.AddFragment(Resource.String.Signature, SignatureTag);
            // All four tabs were just added, so the first RefreshTabs compares against four and
            // hides the tabs the state does not allow.
            visibleTabs = Tags.Length;

            // NoSelection leaves the current tab as it is while the visible tabs are brought in
            // line with the state.
            RefreshTabs(StateChangeEventArgs.TabEnum.NoSelection);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowMessage -= controller_ShowMessage;
            }
        }

        private Fragment GetFragment(string tag)
        {
            switch (tag)
            {
                case DetailsTag: return new FitterBookingJobDetailsFragment();
                case ItemsTag: return new FitterBookingJobItemsFragment();
                case OffsiteTag: return new FitterBookingOffsiteFragment();
                case SignatureTag: return new FitterBookingSignatureFragment();
            }

            return null;
        }

        /// <summary>
        /// Number of tabs, from the first, open in the booking's state: the details alone, the
        /// items once on site, everything once all items are done.
        /// </summary>
        private int TabsForState()
        {
            switch (controller.State.State)
            {
                // Onsite opens details and items; Offsite opens all four tabs; any other state
                // leaves only the details.
                case FitterBookingJobFormState.StateEnum.Onsite: return 2;
                case FitterBookingJobFormState.StateEnum.Offsite: return Tags.Length;
                default: return 1;
            }
        }

        private void RefreshTabs(StateChangeEventArgs.TabEnum selectTab)
        {
            var wanted = TabsForState();

            // An unchanged count skips the tab rebuild, but the requested selection below still
            // applies.
            if (wanted != visibleTabs)
            {
                // Shrinking hides the tabs first; growing only shows the longer run. Going from
                // Onsite back to a start state hides, then shows the details alone.
                if (wanted < visibleTabs)
                {
                    tabManager.HideTabs();
                }

                // The first wanted tags in array order, e.g. two gives details and items.
                tabManager.ShowTabs(Tags.Take(wanted).ToArray());
                visibleTabs = wanted;
            }

            // Only the items and off-site tabs can be selected by an event; any other value
            // selects nothing.
            if (selectTab == StateChangeEventArgs.TabEnum.Items)
            {
                tabManager.SelectTab(ItemsTag);
            }
            else if (selectTab == StateChangeEventArgs.TabEnum.Offsite)
            {
                tabManager.SelectTab(OffsiteTag);
            }
        }

        private void controller_FormStateChanged(object sender, StateChangeEventArgs e)
        {
            // State changes may be raised off the UI thread, so the tab work is posted to it.
            RunOnUiThread(() => RefreshTabs(e.SelectTab));
        }

        private void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() =>
            {
                string caption = Resources.GetString(Resource.String.AppTitle);
                // Every controller message is shown with the app title as its caption.
                DialogHelper.ShowMessage(this, caption, e);
            });
        }
    }
}

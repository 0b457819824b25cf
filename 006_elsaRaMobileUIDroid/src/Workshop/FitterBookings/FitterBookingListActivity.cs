/*
 * Shows the fitter's bookings list and checks the bookings each time the screen starts. OnCreate
 * takes the FitterBookingListController from the retained task fragment, or creates and
 * initializes one there, so a recreated activity keeps the same controller. The list fragment then
 * receives that controller through InitializeFragment. OnStart runs the check through the task
 * fragment's generic task.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    /// <summary>
    /// The fitter's bookings for a day: hosts FitterBookingListFragment and keeps its controller in
    /// the retained FitterBookingListTaskFragment, through which the bookings are loaded.
    /// </summary>
    [Activity(Label = "@string/FitterBookings", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class FitterBookingListActivity : ActivityBase, IFragmentActivity
    {
        private const string FitterBookingListFragmentTag = "FitterBookingList";

        private FitterBookingListTaskFragment taskFragment;
        private FitterBookingListController controller;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// This relies on OnCreate having set controller before the fragment calls in, and any
        /// other fragment type is ignored.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is FitterBookingListFragment)
            {
                ((FitterBookingListFragment)fragment).Init(controller);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = TaskFragment.GetFragment<FitterBookingListTaskFragment>(FragmentManager, FitterBookingListTaskFragment.FragmentTag);

            // A fresh task fragment has no controller yet, while a retained one still holds the
            // controller from before the restart.
            if (taskFragment.Controller == null)
            {
                controller = new FitterBookingListController(Session);
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // After a restart the fragment manager still holds the list fragment under its tag, so
            // it is added only when missing, and adding it again would put a second copy on
            // screen.
            var fragment = FragmentManager.FindFragmentByTag(FitterBookingListFragmentTag);
            if (fragment == null)
            {
                var fragmentTransaction = FragmentManager.BeginTransaction();
                fragmentTransaction.Add(Android.Resource.Id.Content, new FitterBookingListFragment(), FitterBookingListFragmentTag);
                fragmentTransaction.Commit();
            }
        }

        /// <summary>
        /// This runs on each start, including a return from another screen, so the refresh flag is
        /// checked again every time.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // The bookings are fetched on first use, or again when the server has flagged a
            // refresh.
            taskFragment.ExecuteGenericTask(() => controller.CheckRefreshBookings());
        }
    }
}

/*
 * Shows the photos of a single route item in a screen that closes on the Up button. On creation it
 * looks up a RouteItemPhotosTaskFragment by tag. If that fragment holds no controller yet, the
 * activity builds one from the route item key in the launching intent, initializes it and stores
 * it there; otherwise it reuses the stored controller. The photos fragment is then added once
 * under its tag, and InitializeFragment hands it the shared controller. Each resume asks the
 * controller to raise its form-state event again.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.PhotoCapture;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView.RouteItemPhotos
{
    [Android.App.Activity(Label = "@string/RouteItemPhotos", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class RouteItemPhotosActivity : ActivityBase, IFragmentActivity
    {
        /// <summary>
        /// Intent extra name under which callers pass the route item key;
        /// SequenceGroupItemsFragment fills it with the item's RouteItemRecId.
        /// </summary>
        public const string RouteItemRecIdKey = "RouteItemKey";

        private RouteItemPhotosTaskFragment taskFragment;
        private RouteItemPhotosController controller;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = TaskFragment.GetFragment<RouteItemPhotosTaskFragment>(FragmentManager, "RouteItemPhotosTaskFragment");

            // A null controller means no earlier instance stored one, so it is built here; after a
            // recreation the stored one is reused instead.
            if (taskFragment.Controller == null)
            {
                var routeItemKey = Intent.GetStringExtra(RouteItemRecIdKey);
                controller = new RouteItemPhotosController(Session, routeItemKey);
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetupFragment();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Re-raising the form-state event refreshes listeners with any state changed while the
            // screen was in the background.
            controller.RaiseFormStateChanged();
        }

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
            if (fragment is RouteItemPhotosFragment)
            {
                ((RouteItemPhotosFragment)fragment).Init(controller);
            }
        }

        private void SetupFragment()
        {
            Fragment fragment = FragmentManager.FindFragmentByTag(RouteItemPhotosFragment.FragmentTag);

            // The fragment is added only when none is found under its tag, so a recreated activity
            // does not stack a second photos fragment over the first.
            if (fragment == null)
            {
                fragment = new RouteItemPhotosFragment();

                var transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, fragment, RouteItemPhotosFragment.FragmentTag);
                transaction.Commit();
            }
        }
    }
}

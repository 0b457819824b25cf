/*
 * Shows the day's route through a single ServiceVisitsFragment and supplies it with a
 * ServiceVisitsController. The controller is created and initialized only when
 * ServiceVisitsTaskFragment holds none; otherwise the stored one is reused. The fragment receives
 * it when it calls back into InitializeFragment.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits
{
    /// <summary>
    /// The driver's route for a day, one row a sequence group; hosts ServiceVisitsTaskFragment,
    /// which keeps the controller.
    /// </summary>
    [Activity(Label = "@string/ServiceVisits", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class ServiceVisitsActivity : ActivityBase, IFragmentActivity
    {
        private ServiceVisitsTaskFragment taskFragment;
        private ServiceVisitsController controller;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = TaskFragment.GetFragment<ServiceVisitsTaskFragment>(FragmentManager, ServiceVisitsTaskFragment.FragmentTag);

            if (taskFragment.Controller == null)
            {
                controller = new ServiceVisitsController(Session);
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // After recreation the fragment manager can already hold the list fragment, so a new
            // one is added only when none is found under its tag; otherwise two would be stacked
            // in the content view.
            Fragment fragment = FragmentManager.FindFragmentByTag(ServiceVisitsFragment.FragmentTag);
            if (fragment == null)
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, new ServiceVisitsFragment(), ServiceVisitsFragment.FragmentTag);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up closes the screen the same way back does.
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public void InitializeFragment(Fragment fragment)
        {
            // Only the list fragment is given the controller; any other fragment passed in is
            // ignored.
            if (fragment is ServiceVisitsFragment)
            {
                ((ServiceVisitsFragment)fragment).Init(controller);
            }
        }
    }
}

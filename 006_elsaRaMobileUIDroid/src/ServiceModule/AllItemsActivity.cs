/*
 * Sets up the service and repair list screen. OnCreate finds or makes the AllItemsTaskFragment,
 * gives it a new AllItemsController only when it holds none, and adds AllItemsFragment once. The
 * list fragment calls back through InitializeFragment from its OnActivityCreated to get the shared
 * controller and task fragment, so both fields must be set in OnCreate before that. The controller
 * saves its state on every pause.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
    /// <summary>
    /// Lists the items in service and repair at the depot; hosts AllItemsTaskFragment, which
    /// keeps the controller and runs the load.
    /// </summary>
    [Activity(Label = "@string/ServiceRepairSearch", WindowSoftInputMode = Android.Views.SoftInput.StateAlwaysHidden)]
    internal class AllItemsActivity : ActivityBase, IFragmentActivity
    {
        private AllItemsTaskFragment taskFragment;
        private AllItemsController controller;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // On a recreated activity the fragment found here may already hold a controller;
            // reusing it keeps the controller's form state rather than starting a fresh one.
            taskFragment = TaskFragment.GetFragment<AllItemsTaskFragment>(FragmentManager, AllItemsTaskFragment.FragmentTag);

            if (taskFragment.Controller == null)
            {
                controller = new AllItemsController(Session);
                // Initialize runs only for a newly built controller; a reused one is not
                // initialized again.
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // The tag check stops a second list fragment being added when the fragment manager
            // already holds one.
            Fragment fragment = FragmentManager.FindFragmentByTag(AllItemsFragment.FragmentTag);
            if (fragment == null)
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, new AllItemsFragment(), AllItemsFragment.FragmentTag);
                transaction.Commit();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Called on each pause, so the form state is stored before the activity can be stopped
            // or destroyed.
            controller.SaveState();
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

        /// <summary>
        /// Called from AllItemsFragment.OnActivityCreated; any other fragment type is ignored.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is AllItemsFragment)
            {
                ((AllItemsFragment)fragment).Init(controller, taskFragment);
            }
        }
    }
}

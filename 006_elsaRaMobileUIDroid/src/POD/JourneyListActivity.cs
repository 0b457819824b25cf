/*
 * Shows the journey list screen and shares one JourneyListController between itself, a
 * JourneyListTaskFragment and a JourneyListFragment. OnCreate takes the controller already stored
 * on the task fragment, or creates, initializes and stores a new one, and then adds the list
 * fragment. The list fragment calls back into InitializeFragment to receive that controller.
 * Refreshes run as generic tasks on the task fragment, and leaving by Back or Up resets the
 * controller before finishing.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
namespace elsaRa.Mobile.UI.Droid.POD
{
    [Activity(Label = "@string/Journeys", WindowSoftInputMode = SoftInput.AdjustResize)]
    internal class JourneyListActivity : ActivityBase, IFragmentActivity
    {
        /// <summary>
        /// Tag used to look up the list fragment, so that it is added only once.
        /// </summary>
        private const string JourneyListFragmentTag = "JourneyList";

        private JourneyListTaskFragment taskFragment;
        private Core.POD.JourneyListController controller;

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.JourneyListMenu, menu);
            return true;
        }

        public override void OnBackPressed()
        {
            // Back and the Up button both reset the controller before finishing, so the two ways
            // out behave the same.
            controller.Reset();
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    controller.Reset();
                    Finish();
                    return true;
                // The Refresh menu item reloads the list through the task fragment instead of on
                // the UI thread.
                case Resource.Id.Refresh:
                    RefreshItems();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public void InitializeFragment(Fragment fragment)
        {
            // Any other fragment type passed in is ignored.
            if (fragment is JourneyListFragment)
                ((JourneyListFragment)fragment).Init(controller);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = TaskFragment.GetFragment<JourneyListTaskFragment>(FragmentManager, "JourneyListTaskFragment");

            // A controller already stored on the task fragment is reused with its state; only when
            // there is none is a new one created and stored.
            if (taskFragment.Controller == null)
            {
                controller = new Core.POD.JourneyListController(Session);
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
                controller = taskFragment.Controller;

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetupFragment();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Initialize runs on every resume, so right after a fresh OnCreate it is called a
            // second time.
            controller.Initialize();

            // Either reload the items as a task, or just raise FormStateChanged so the fragment
            // redraws from the state it already holds.
            if (controller.State.RefreshRequired)
                RefreshItems();
            else
                controller.RaiseFormStateChanged();
        }

        private void SetupFragment()
        {
            Fragment fragment = FragmentManager.FindFragmentByTag(JourneyListFragmentTag);

            // When Android restores the activity, it also restores the fragment added earlier, so
            // the tag lookup finds it and no duplicate is added.
            if (fragment == null)
            {
                fragment = new JourneyListFragment();
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, fragment, JourneyListFragmentTag);
                transaction.Commit();
            }
        }

        private void RefreshItems()
        {
            // The controller refresh runs inside the task fragment's generic task, not directly in
            // this method.
            taskFragment.ExecuteGenericTask(() =>
            {
                controller.RefreshItems();
            });
        }
    }
}

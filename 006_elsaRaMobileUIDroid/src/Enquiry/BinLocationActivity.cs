/*
 * Runs the bin location screen. OnCreate finds or creates a BinlocationTaskFragment, creates a
 * BinLocationController once and stores it there, and adds a single BinLocationFragment tab
 * through TabManager. When that fragment reaches OnActivityCreated, it calls InitializeFragment,
 * which gives it the stored controller. Controller state changes then show or hide the tab strip
 * and rebuild the options menu.
 */
using Android.OS;
using Android.Views;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.Core.Enquiry;
using Android.App;
using elsaRa.Mobile.UI.Droid.Support;
using System;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Search;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    [Activity(Label = "@string/BinLocation", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class BinLocationActivity : ActivityBase, IFragmentActivity
    {
        private TabManager tabManager;
        private BinLocationController controller;
        private BinlocationTaskFragment taskFragment;

        /// <summary>
        /// Hosted fragments call back into this method. It needs OnCreate to have set taskFragment
        /// already, and it does nothing for a fragment that is not a BinLocationFragment.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is BinLocationFragment)
                ((BinLocationFragment)fragment).Init(taskFragment.Controller);
        }

        /// <summary>
        /// Back clears the controller state before the activity closes. The Home button in
        /// OnOptionsItemSelected only calls Finish.
        /// </summary>
        public override void OnBackPressed()
        {
            controller.Reset();
            Finish();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // With no session, setup stops here, so no controller, tabs or event handler are
            // created.
            if (Session == null)
            {
                return;
            }

            
            taskFragment = TaskFragment.GetFragment<BinlocationTaskFragment>(FragmentManager, BinlocationTaskFragment.FragmentTag);
            TaskFragment.GetFragment<SearchTaskFragment>(FragmentManager, SearchTaskFragment.FragmentTag);

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // Create and initialize the tabs.
            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(2131624404, BinLocationFragment.FragmentTag);

            // Create or reuse the controller.
            if (taskFragment.Controller == null)
            {
                ImageLoader imageLoader = new ImageLoader(Session, this);
                controller = new BinLocationController(Session, imageLoader);
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // The handler is attached after either branch, so a new controller and a reused one
            // both drive the tabs.
            controller.FormStateChanged += controller_FormStateChanged;
        }

        void controller_FormStateChanged(object sender, System.EventArgs e)
        {
            // The handler changes views, so the work is posted to the UI thread rather than run on
            // whichever thread raised the event.
            RunOnUiThread(() =>
            {
                // Tabs are hidden while the form is in Search and shown in every other state. The
                // menu is then invalidated so it is rebuilt for the new state.
                if (controller.State.State == BinLocationFormState.FormStateEnum.Search)
                {
                    tabManager.HideTabs();
                }
                else
                {
                    tabManager.ShowTabs();
                }
                InvalidateOptionsMenu();
            });
        }

        /// <summary>
        /// Fragment factory for TabManager. It maps a tag to a new fragment and returns null for
        /// any tag other than BinLocationFragment.FragmentTag.
        /// </summary>
        private Fragment GetFragment(string tag)
        {
            Fragment fragment = null;

            if (BinLocationFragment.FragmentTag == tag)
                fragment = new BinLocationFragment();

            return fragment;
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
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
    }
}

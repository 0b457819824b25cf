/*
 * Hosts the sale order enquiry screen, a tabbed activity whose order, items and optional notes
 * tabs all share one SaleEnquiryController. The controller is stored on a SaleEnquiryTaskFragment
 * looked up in OnCreate, so a controller left there earlier is reused rather than replaced.
 * TabManager builds each tab fragment through GetFragment, and each fragment then calls
 * InitializeFragment to receive the controller. Tabs stay hidden until the controller reports a
 * loaded order through FormStateChanged. Back navigation clears a loaded order before it closes
 * the screen.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using elsaRa.Mobile.Core.Enquiry;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Common;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    [Activity(Label = "@string/OrderEnquiry", WindowSoftInputMode = SoftInput.AdjustUnspecified | SoftInput.StateAlwaysHidden)]
    internal class SaleEnquiryActivity : ActivityBase, IFragmentActivity
    {
        private const int OrderBarcodeRequestCode = 1;
        private TabManager tabManager;
        private SaleEnquiryTaskFragment taskFragment;
        private elsaRa.Mobile.Core.Enquiry.SaleEnquiryController controller;

        /// <summary>
        /// Tab fragments call this back so they can bind to the shared controller taken from the
        /// task fragment; fragments of any other type are left untouched.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is OrderFragment)
            {
                ((OrderFragment)fragment).Init(this.taskFragment.Controller);
            }
            else if (fragment is OrderItemsListFragment)
            {
                ((OrderItemsListFragment)fragment).Init(this.taskFragment.Controller);
            }
            else if (fragment is OrderNotesListFragment)
            {
                ((OrderNotesListFragment)fragment).Init(this.taskFragment.Controller);
            }
        }

        public override void OnBackPressed()
        {
            // Tab history is unwound first; only when TabManager has nothing left to go back to
            // does back act on the form itself.
            if (!tabManager.GoBack())
            {
                // With an order loaded, back clears it through Reset instead of closing, so
                // leaving the screen from that state takes a further press.
                if (taskFragment.Controller.State.State == SaleEnquiryFormState.FormStateEnum.OrderLoaded)
                {
                    taskFragment.Controller.Reset();
                }
                else
                {
                    Finish();
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The action bar up button closes the screen straight away, even with an order loaded,
            // unlike the back button.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Without a session nothing below is set up, and the method returns early.
            if (Session == null)
            {
                return;
            }

            this.taskFragment = TaskFragment.GetFragment<SaleEnquiryTaskFragment>(FragmentManager, SaleEnquiryTaskFragment.FragmentTag);

            //the search task fragment doesn't really need a reference but getting hold of it
            //in BaseSearchController (via FormsActivity) when its instantiated causes the activity to 
            //finish and restart. Not sure why. As a workaround we've just gotten a reference on form 
            //OnCreate and it works
            var searchTaskFragment = TaskFragment.GetFragment<SearchTaskFragment>(FragmentManager, SearchTaskFragment.FragmentTag);

            // GetFragment is the factory TabManager uses to create each tab's fragment from its
            // tag.
            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(Resource.String.tab_order, OrderFragment.FragmentTag);
            tabManager.AddFragment(Resource.String.tab_contractItems, OrderItemsListFragment.FragmentTag);

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // The notes tab is only added when the session's system options enable note download,
            // so the screen has either two or three tabs.
            if (Session.MobileSystemOptions.DownloadNotes)
            {
                this.tabManager.AddFragment(Resource.String.tab_contractNotes, OrderNotesListFragment.FragmentTag);
            }

            // Tabs start hidden; controller_FormStateChanged shows them once the controller
            // reports a loaded order.
            tabManager.HideTabs();

            // A controller left on the task fragment by an earlier instance of this activity is
            // reused, so its state carries over; otherwise a new one is created and stored there
            // for later instances.
            if (taskFragment.Controller == null)
            {
                this.controller = new SaleEnquiryController(this.Session);
                taskFragment.Controller = this.controller;
            }
            else
            {
                this.controller = taskFragment.Controller;
            }

            this.controller.FormStateChanged += controller_FormStateChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (this.controller != null)
            {
                // Unsubscribing stops the controller, which the task fragment can hold beyond this
                // activity instance, from calling back into a destroyed activity.
                this.controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Tab visibility is changed on the UI thread through RunOnUiThread, whichever thread
            // raised the event.
            RunOnUiThread(() =>
            {
                if (!this.controller.OrderLoaded)
                {
                    this.tabManager.HideTabs();
                }
                else
                {
                    tabManager.ShowTabs();
                }
            });
        }

        private Fragment GetFragment(string tag)
        {
            Fragment frag = null;

            // Unknown tags match no case, and null is returned.
            switch (tag)
            {
                case OrderFragment.FragmentTag:
                    frag = new OrderFragment();
                    break;
                case OrderItemsListFragment.FragmentTag:
                    frag = new OrderItemsListFragment();
                    break;
                case OrderNotesListFragment.FragmentTag:
                    frag = new OrderNotesListFragment();
                    break;
            }

            return frag;
        }
    }
}

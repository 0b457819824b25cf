/*
 * Runs the hire enquiry on a controller held by a retained task fragment, so it survives activity
 * re-creation. OnCreate creates the controller only when the task fragment has none, obtains the
 * search task fragment, and registers the contract and items tabs, plus a notes tab when the
 * session's options download notes. The tabs stay hidden until the controller reports a loaded
 * contract, and FormStateChanged shows or hides them as that changes. Each tab fragment receives
 * the controller through InitializeFragment.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core.Enquiry;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Common;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    /// <summary>
    /// The hire enquiry: a contract search, then the contract's header, items and notes in tabs,
    /// on the controller kept by the task fragment.
    /// </summary>
    [Activity(Label = "@string/HireEnquiry", WindowSoftInputMode = SoftInput.AdjustUnspecified | SoftInput.StateAlwaysHidden)]
    internal class HireEnquiryActivity : ActivityBase, IFragmentActivity
    {
        private TabManager tabManager;
        private HireEnquiryTaskFragment taskFragment;
        private HireEnquiryController controller;

        public void InitializeFragment(Fragment fragment)
        {
            // The controller is read from the task fragment that OnCreate filled; the extra
            // arguments to the contract fragment are passed as given.
            if (fragment is ContractFragment)
            {
                ((ContractFragment)fragment).Init(this.taskFragment.Controller, 1, true, false);
            }
            else if (fragment is ContractItemsListFragment)
            {
                ((ContractItemsListFragment)fragment).Init(this.taskFragment.Controller);
            }
            else if (fragment is ContractNotesListFragment)
            {
                ((ContractNotesListFragment)fragment).Init(this.taskFragment.Controller);
            }
        }

        /// <summary>
        /// Back steps back through the tabs, then clears a loaded contract, then closes the screen.
        /// </summary>
        public override void OnBackPressed()
        {
            // Order of Back: first the previous tab, then a loaded contract is reset, and only
            // outside the ContractLoaded state does the screen close.
            if (!tabManager.GoBack())
            {
                if (taskFragment.Controller.State.State == HireEnquiryFormState.FormStateEnum.ContractLoaded)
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
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up closes at once, unlike Back, which first steps through the tabs and clears a
                // loaded contract.
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (Session == null)
            {
                return;
            }

            this.taskFragment = TaskFragment.GetFragment<HireEnquiryTaskFragment>(FragmentManager, HireEnquiryTaskFragment.FragmentTag);
            // The returned fragment is not kept; only the call itself matters here.
            TaskFragment.GetFragment<SearchTaskFragment>(FragmentManager, SearchTaskFragment.FragmentTag);

            if (taskFragment.Controller == null)
            {
                taskFragment.Controller = new HireEnquiryController(this.Session);
            }

            this.controller = taskFragment.Controller;

            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(Resource.String.Contract, ContractFragment.FragmentTag);
            tabManager.AddFragment(Resource.String.tab_contractItems, ContractItemsListFragment.FragmentTag);
            // The notes tab is added only when this option is set; InitializeFragment and
            // GetFragment handle the notes fragment either way.
            if (Session.MobileSystemOptions.DownloadNotes)
            {
                tabManager.AddFragment(Resource.String.tab_contractNotes, ContractNotesListFragment.FragmentTag);
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            // A re-created activity whose controller already holds a contract keeps its tabs;
            // otherwise they start hidden.
            if (!this.controller.ContractLoaded)
            {
                tabManager.HideTabs();
            }

            // Subscribed after tabManager exists, because the handler uses it; OnDestroy removes
            // it so the retained controller stops calling this activity.
            this.controller.FormStateChanged += controller_FormStateChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (this.controller != null)
            {
                this.controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Tab visibility follows ContractLoaded and is changed on the UI thread.
            RunOnUiThread(() =>
            {
                if (this.controller.ContractLoaded)
                {
                    tabManager.ShowTabs();
                }
                else
                {
                    tabManager.HideTabs();
                }
            });
        }

        /// <summary>
        /// Factory for the tab manager; any tag other than the three below gives null.
        /// </summary>
        private Fragment GetFragment(string tag)
        {
            switch (tag)
            {
                case ContractFragment.FragmentTag:
                    return new ContractFragment();
                case ContractItemsListFragment.FragmentTag:
                    return new ContractItemsListFragment();
                case ContractNotesListFragment.FragmentTag:
                    return new ContractNotesListFragment();
            }

            return null;
        }
    }

    /// <summary>
    /// Keeps the hire enquiry controller across activity recreation.
    /// </summary>
    internal class HireEnquiryTaskFragment : TaskFragment
    {
        /// <summary>
        /// Tag under which the same retained fragment is found again after re-creation.
        /// </summary>
        public const string FragmentTag = "HireEnquiryTaskFragment";

        public HireEnquiryController Controller { get; set; }
    }
}

/*
 * Runs the off-hire exchange flow: the user first searches for and picks the existing item on an
 * OHR, then searches for and picks its replacement. An OHRExchangeController kept in an
 * OHRExchangeTaskFragment holds the search state, and the activity subscribes to its events in
 * OnCreate and unsubscribes in OnDestroy. Controller events refresh the shared result list on the
 * UI thread and switch between the two search panels. Finding the replacement ends the activity
 * with Result.Ok.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.OHRExchange;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.OffHire.TextManagers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;
using System;

namespace elsaRa.Mobile.UI.Droid.OffHire.OHRExchange
{
    [Activity(Label = "@string/OHRExchange",
              WindowSoftInputMode = Android.Views.SoftInput.StateAlwaysHidden)]
    class OHRExchangeActivity : ListActivityBase
	{
        /// <summary>
        /// Intent extras naming the journey and OHR; they are read only when a new controller has
        /// to be built.
        /// </summary>
        public const string JourneyNoKey = "JourneyNoKey";
        public const string OHRNoKey = "OHRNoKey";

        protected OHRExchangeController controller;

        /// <summary>
        /// Reference to the task fragment; the controller itself lives there, not in the activity.
        /// </summary>
        protected OHRExchangeTaskFragment taskFragment;

        LinearLayout layExistingItem;
        LinearLayout layNewItem;
        
        OHRExchangeInitialItemSearch serItemExisting;
        OHRExchangeNewItemSearch serItemNew;

        protected SearchResultAdapter adapter;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);     

            taskFragment = TaskFragment.GetFragment<OHRExchangeTaskFragment>(FragmentManager, nameof(OHRExchangeTaskFragment));
            if (taskFragment.Controller == null)
            {
                var journeyNo = Intent.GetStringExtra(JourneyNoKey);
                var ohrNo = Intent.GetStringExtra(OHRNoKey);
                var textManager = new OffHireTextManager();
                taskFragment.Controller = new OHRExchangeController(journeyNo, ohrNo, Session, textManager);
            }
            controller = taskFragment.Controller;
            // Each new activity instance subscribes to the same controller, which is why OnDestroy
            // removes these handlers; otherwise the controller would keep calling into a destroyed
            // activity.
            this.controller.InitialItemSearchComplete += this.Controller_InitialItemSearchComplete;
            this.controller.InitialItemFound += this.Controller_InitialItemFound;
            this.controller.ReplacementSearchComplete += this.Controller_ReplacementSearchComplete;
            this.controller.ReplacementItemFound += this.Controller_ReplacementItemFound;
            this.controller.ShowMessage += this.Controller_ShowMessage;

            SetupView();
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // The action bar up button closes the activity without setting a result.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                this.controller.InitialItemSearchComplete -= this.Controller_InitialItemSearchComplete;
                this.controller.InitialItemFound -= this.Controller_InitialItemFound;
                this.controller.ReplacementSearchComplete -= this.Controller_ReplacementSearchComplete;
                this.controller.ReplacementItemFound -= this.Controller_ReplacementItemFound;
                this.controller.ShowMessage -= this.Controller_ShowMessage;
            }
        }

        void SetupView()
        {
            this.SetContentView(Resource.Layout.OHRExchangeInitialItemActivity);

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
            // Set at runtime, this replaces the StateAlwaysHidden mode from the Activity
            // attribute, so the keyboard is shown and the layout pans.
            this.Window.SetSoftInputMode(Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateVisible); 

            layExistingItem = this.FindViewById<LinearLayout>(Resource.Id.layExistingItem);
            layNewItem = this.FindViewById<LinearLayout>(Resource.Id.layNewItem);

            // controls
            serItemExisting = FindViewById<OHRExchangeInitialItemSearch>(Resource.Id.serItemExisting);
            serItemExisting.Initialize(this.controller);
            // Restores the existing-item search text held by the controller, so a recreated
            // activity shows what was typed.
            serItemExisting.Text = controller.ExisitingSearchText;

            serItemNew = FindViewById<OHRExchangeNewItemSearch>(Resource.Id.serItemNew);
            serItemNew.Initialize(this.controller);

            // The replacement panel stays hidden while the existing item is being searched; in
            // other modes it keeps its layout visibility.
            if (this.controller.Mode == OHRExchangeController.ModeEnum.ExistingItemSearch)
            {
                layNewItem.Visibility = Android.Views.ViewStates.Gone;
            }

            adapter = new SearchResultAdapter(this, controller.ListItems);
            this.ListAdapter = adapter;
        }

        /// <summary>
        /// The tapped position is passed to the controller, which reads it against ListItems for
        /// the current mode; in any other mode a tap does nothing.
        /// </summary>
        protected override void OnListItemClick(ListView l, Android.Views.View v, int position, long id)
        {
            if (this.controller.Mode == OHRExchangeController.ModeEnum.ExistingItemSearch)
            {
                this.controller.InitialItemSelected(position);
            }
            else if (this.controller.Mode == OHRExchangeController.ModeEnum.ReplacementItemSearch)
            {
                this.controller.ReplacementItemSelected(position);
            }
        }

        /// <summary>
        /// View updates are posted with RunOnUiThread so they run on the UI thread whichever thread
        /// raised the event.
        /// </summary>
        private void Controller_InitialItemSearchComplete(object sender, EventArgs e)
        {
            this.RunOnUiThread(() =>
            {
                this.adapter.UpdateItems(this.controller.ListItems);
                this.layNewItem.Visibility = Android.Views.ViewStates.Gone;
            });
        }

        /// <summary>
        /// Once the existing item is chosen, the replacement panel appears, the search box shows
        /// the controller's text for that item and focus moves to the replacement search.
        /// </summary>
        private void Controller_InitialItemFound(object sender, EventArgs e)
        {
            this.RunOnUiThread(() =>
            {
                this.adapter.UpdateItems(this.controller.ListItems);

                this.layNewItem.Visibility = Android.Views.ViewStates.Visible;
                this.serItemExisting.Text = this.controller.ExisitingSearchText;
                this.serItemNew.RequestFocus();


            });
        }

        /// <summary>
        /// Focus goes to the replacement search box and then to the list, so the list ends up
        /// focused with its new results.
        /// </summary>
        private void Controller_ReplacementSearchComplete(object sender, EventArgs e)
        {
            this.RunOnUiThread(() =>
            {
                this.adapter.UpdateItems(this.controller.ListItems);

                this.serItemNew.RequestFocus();
                this.ListView.RequestFocus();
            });
        }

        /// <summary>
        /// Ends the exchange; the caller receives Result.Ok with no data.
        /// </summary>
        private void Controller_ReplacementItemFound(object sender, EventArgs e)
        {
            this.SetResult(Result.Ok);
            this.Finish();
        }

        private void Controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            DialogHelper.ShowMessage(this, e);
        }
    }

    /// <summary>
    /// Holds the controller across activity recreation; the activity builds a new controller only
    /// when this is null.
    /// </summary>
    class OHRExchangeTaskFragment : TaskFragment
    {
        internal OHRExchangeController Controller { get; set; }

        /// <summary>
        /// Hides the base tag; its value equals nameof(OHRExchangeTaskFragment), the name the
        /// activity uses to find or create the fragment.
        /// </summary>
        internal new const string FragmentTag = "OHRExchangeTaskFragment";

    }
}

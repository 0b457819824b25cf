/*
 * Header tab shared by the test screens. It is given the controller by its host activity through
 * IFragmentActivity, then hands the controller to the item and test search controls and mirrors
 * the found item and test title into two labels. When the controller asks for an advanced item or
 * test search, the matching search activity opens, and its "Result" extra is fed back into the
 * right search control.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ServiceTests
{
    /// <summary>
    /// Header tab of a test: finds the item and the test definition, and shows what was found.
    /// </summary>
    class ServiceTestHeaderFragment : Fragment
    {
        /// <summary>
        /// This tag is what the activities' GetFragment and SetupTabs use to create this tab.
        /// </summary>
        public const string FragmentTag = "TestHeaderFragment";
        /// <summary>
        /// These request codes tell OnActivityResult which search screen returned.
        /// </summary>
        private const int ItemSearchRequestCode = 2;
        private const int TestSearchRequestCode = 3;

        protected TestController controller;

        protected SearchItem serItem;
        protected TextView txtItemDescription;
        protected TextView txtTestLabel;
        protected SearchTest serTest;
        protected TextView txtTestTitle;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.test_header, container, false);
            serItem = view.FindViewById<SearchItem>(Resource.Id.serItem);
            txtItemDescription = view.FindViewById<TextView>(Resource.Id.txtItemDescription);
            txtTestLabel = view.FindViewById<TextView>(Resource.Id.txtTestLabel);
            serTest = view.FindViewById<SearchTest>(Resource.Id.serTest);
            txtTestTitle = view.FindViewById<TextView>(Resource.Id.txtTestTitle);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // After the base call, the host activity is asked to pass in its controller; a host
            // that isn't an IFragmentActivity leaves the fragment without one.
            base.OnActivityCreated(savedInstanceState);
            (Activity as IFragmentActivity)?.InitializeFragment(this);
        }

        public void Init(TestController controller)
        {
            // Subscribing only when the controller changes keeps repeated Init calls from adding
            // the same handlers twice. The search controls and labels are still set up every time.
            if (this.controller != controller)
            {
                this.controller = controller;
                controller.FormStateChanged += controller_FormStateChanged;
                controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
                controller.ShowAdvancedSearchTest += controller_ShowAdvancedSearchTest;
            }
            serItem.Initialize(controller);
            serTest.Initialize(controller);
            SetupControllersWithController();
            RefreshState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The controller lives in a retained fragment and outlives this one, so the handlers
            // are removed here.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
                controller.ShowAdvancedSearchTest -= controller_ShowAdvancedSearchTest;
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Both search screens return their pick in "Result": the item request code refills
            // serItem and the test request code refills serTest. A cancel or any other code goes
            // to the base.
            if (resultCode == Result.Ok && (requestCode == ItemSearchRequestCode || requestCode == TestSearchRequestCode))
            {
                (requestCode == ItemSearchRequestCode ? (SearchBase)serItem : serTest).Search(data.GetStringExtra("Result"), true);
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Lets a subclass adjust the controls once the controller is known.
        /// </summary>
        protected virtual void SetupControllersWithController()
        {
        }

        private void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            // The event can arrive off the UI thread. When the fragment is detached, Activity is
            // null and the request is dropped.
            Activity?.RunOnUiThread(() => StockItemSearchActivity.ShowSearch(this, ItemSearchRequestCode, e));
        }

        private void controller_ShowAdvancedSearchTest(object sender, ShowAdvancedSearchEventArgs e)
        {
            Activity?.RunOnUiThread(() => TestSearchActivity.ShowSearch(this, TestSearchRequestCode, e));
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(RefreshState);
        }

        private void RefreshState()
        {
            TestFormState state = controller.State;
            // An item "A100" described as "Ladder" shows as "A100 Ladder"; no item clears the
            // label.
            txtItemDescription.Text = state.Item == null ? string.Empty : $"{state.Item.ItemNo} {state.Item.Description}";
            txtTestTitle.Text = state.TestDefinition?.Title ?? string.Empty;
        }
    }
}

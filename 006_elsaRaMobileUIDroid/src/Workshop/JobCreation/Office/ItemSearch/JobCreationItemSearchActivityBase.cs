/*
 * Shared base for the job-creation stock item screens. On create, it subscribes to the missing
 * human resource event, asks the controller to load the human resource, and binds a
 * StockSearchResultAdapter over the controller's Results list. A barcode scan comes back with
 * request code 2, and its text is placed in the search box and searched. A completed search
 * refreshes the adapter on the UI thread. Tapping a result sends that item as JSON to
 * JobCreationActivity and closes this screen. StockSearchResultAdapter draws each result as up to
 * three text lines and hides the empty ones.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.JobCreation;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.ItemSearch
{
    [Activity(Label = "@string/JobCreationItemSearchActivity", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    abstract class JobCreationItemSearchActivityBase<TController> : SearchActivityBase<TController, WorkshopJobCreationStockItemSearchResult, StockSearchResultAdapter> where TController : ItemSearchController
    {
        private const int CustomerSearchRequestCode = 1;
        private const int StockBarcodeSearchRequestCode = 2;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The handler is subscribed before LoadHumanResource, so a missing resource found
            // during that call can still reach it.
            controller.MissingHumanResourceDetected += Controller_MissingHumanResourceDetected;
            controller.LoadHumanResource();

            this.adapter = new StockSearchResultAdapter(this, controller.Results);
            this.ListAdapter = this.adapter;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == StockBarcodeSearchRequestCode)
            {
                // Only non-null scan data is used; with null data no search runs.
                if (data != null)
                {
                    // The scanned text goes into the search box first, so the box and the search
                    // term stay the same.
                    txtSearch.Text = data.GetStringExtra("SCAN_RESULT");
                    controller.Search(txtSearch.Text);
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Clearing Results here empties the list the adapter was built on.
            ClearItemSearchControl();
        }

        protected void ClearItemSearchControl()
        {
            serItem.Text = string.Empty;
            controller.Results.Clear();
        }

        protected override void SetView()
        {
            this.SetContentView(Resource.Layout.workshop_job_creation_item_search);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            serItem = FindViewById<SearchItem>(Resource.Id.serItem);
            serItem.Initialize(controller);
            // The scanner is set up with request code 2 so that its result comes back into
            // OnActivityResult above.
            serItem.BtnBarcode.SetupScanner(StockBarcodeSearchRequestCode);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var item = this.adapter[position];

            // The item goes to the next screen as a JSON string extra under
            // JobCreationActivity.StockItemKey.
            var json = item.GetJSON();

            var wizardIntent = new Intent(this, typeof(JobCreationActivity));
            wizardIntent.PutExtra(JobCreationActivity.StockItemKey, json);
            this.StartActivity(wizardIntent);

            // Finishing here means Back from the job creation screen does not return to this
            // search.
            this.Finish();
        }

        /// <summary>
        /// RunOnUiThread posts UpdateUI to the UI thread, where Android views have to be changed.
        /// </summary>
        protected override void Controller_SearchComplete(object sender, System.EventArgs e)
        {
            //Needs to exist here as controller is being provided afterwards)
            RunOnUiThread(UpdateUI);
        }

        private void UpdateUI()
        {
            adapter.UpdateItems(controller.Results);

            // The keyboard is hidden only when there are results to show, so after an empty search
            // the user can type again.
            if (controller.Results.Any())
            {
                KeyboardHelper.HideSoftKeyboard(this, serItem);
            }
        }

        private void Controller_MissingHumanResourceDetected(object sender, System.EventArgs e)
        {
            // An OK dialog that closes the screen when dismissed, since searching cannot go on
            // without the user's human resource.
            DialogHelper.ShowOK(this, Resources.GetString(Resource.String.Error),
              Resources.GetString(Resource.String.ContactInspectionSoftwareToAddUserHumanResource), (o, args) =>
              {
                  Finish();
              });
        }
    }

    internal class StockSearchResultAdapter : AdapterBase<WorkshopJobCreationStockItemSearchResult>, ISearchAdapter<WorkshopJobCreationStockItemSearchResult>
    {
        public StockSearchResultAdapter(Activity context, List<WorkshopJobCreationStockItemSearchResult> items) : base(context, items)
        {
        }

        /// <summary>
        /// A recycled row view may keep a Gone visibility from an earlier item, so
        /// SetTextVisibility sets the visibility explicitly on each call.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            var view = convertView ?? cdt.LayoutInflater.Inflate(Resource.Layout.basic_list_item_2_line, null);

            var txtFirstLine = view.FindViewById<TextView>(Resource.Id.txtFirstLine);
            var txtSecondLine = view.FindViewById<TextView>(Resource.Id.txtSecondLine);
            var txtThirdLine = view.FindViewById<TextView>(Resource.Id.txtThirdLine);

            // The first line holds just the description, with an empty label. The second line is
            // the subgroup with its label. The third line joins item number and serial number in
            // one string by appending the second part to the first.
            var txtFirstLineText = TextHelper.AppendDetails(string.Empty, false, string.Empty, item.Description);
            var txtSecondLineText = TextHelper.AppendDetails(string.Empty, false, Strings.SubGroup, item.SubGroup);
            var txtThirdLineText = TextHelper.AppendDetails(string.Empty, true, Strings.ItemNumber, item.ItemNo);
            txtThirdLineText = TextHelper.AppendDetails(txtThirdLineText, true, Strings.SerialNo, item.SerialNo);

            txtFirstLine.Text = txtFirstLineText;
            txtSecondLine.Text = txtSecondLineText;
            txtThirdLine.Text = txtThirdLineText;

            // The first line is never hidden. The second and third lines collapse when their text
            // is null or whitespace.
            SetTextVisibility(txtSecondLine);
            SetTextVisibility(txtThirdLine);

            return view;
        }

        private static void SetTextVisibility(TextView textView)
        {
            textView.Visibility = string.IsNullOrWhiteSpace(textView.Text) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}

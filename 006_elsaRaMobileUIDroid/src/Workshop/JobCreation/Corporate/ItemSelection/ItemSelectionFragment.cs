/*
 * Shows the item-number search results and adds two actions: creating a new stock item and adding
 * a direct-allocation item. Whether each button is enabled comes from the shared
 * ItemSelectionController, based on the job type and on whether a direct-allocation item is
 * already present. A created item comes back through OnActivityResult and is passed on unchanged
 * as the host activity's own result, which also closes the search. Each result row shows the
 * title, a sub-group line that is hidden when empty, and a line joining item number and serial
 * number.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search.MVVMSearch;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Common.Resources;
using Environment = System.Environment;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection
{
	class ItemSelectionFragment : MVVMSearchFragment<ItemSelectionController, SearchResult>
	{
		private LinearLayout layCustomerCreateStock;
		private Button btnCreateItem;
		private Button btnAddDirectAllocation;

		protected override string SearchForText => Resources.GetString(Resource.String.ItemNumber);

		public override int ViewId => Resource.Layout.ActivityUCItemSearch;

		protected override void BindList()
		{
			ListAdapter = controller.Results.GetAdapter(GetAdapter);
		}

		protected override void SetUpControls()
		{
			base.SetUpControls();

			layCustomerCreateStock = view.FindViewById<LinearLayout>(Resource.Id.layCustomerCreateStock);
			// The create-stock area is made visible here, so this search screen shows it while
			// others built on the same layout may not.
			layCustomerCreateStock.Visibility = ViewStates.Visible;

			btnCreateItem = view.FindViewById<Button>(Resource.Id.btnCreateItem);
			btnCreateItem.Click += BtnCreateItemOnClick;
			// New items can be created only for AccountRepair and Repair jobs; any other job type
			// leaves the button disabled.
			btnCreateItem.Enabled = controller.jobType == WorksOrder.TypeEnum.AccountRepair || controller.jobType == WorksOrder.TypeEnum.Repair;

			btnAddDirectAllocation = view.FindViewById<Button>(Resource.Id.btnAddDirectAllocation);
			btnAddDirectAllocation.Click += BtnAddDirectAllocationClick;
			// At most one direct-allocation item is offered; the button is disabled once the
			// controller reports one present.
			btnAddDirectAllocation.Enabled = !controller.hasDirectAllocationItemPresent;
		}

	    private void BtnCreateItemOnClick(object sender, System.EventArgs e)
	    {
			// Request code 3 is used here; OnActivityResult sends only code 2 to the base class,
			// so this result is handled below.
			Intent activity = new Intent(Activity, typeof(ItemCreationActivity));
			activity.PutExtra("AccountNumberKey", controller.accountNumber);
			StartActivityForResult(activity, 3);
        }

		private void BtnAddDirectAllocationClick(object sender, System.EventArgs e)
		{
			controller.ReturnDirectAllocationItem();
		}

		public override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
		{
			// Code 2 goes to the base search fragment; every other code is treated as a possible
			// created item.
			if (requestCode == 2)
			{
				base.OnActivityResult(requestCode, resultCode, data);
				return;
			}

			// The result code is not checked: only a non-blank CreatedItemKey decides. A cancelled
			// or empty return leaves the search open.
			if (data != null)
			{
				var serializedItem = data.GetStringExtra("CreatedItemKey");

				if (!string.IsNullOrWhiteSpace(serializedItem))
				{
					// The created item is passed on under the same key, so the caller of the
					// search receives it directly as if it had been selected.
					Intent intent = new Intent();
					intent.PutExtra("CreatedItemKey", serializedItem);
					Activity.SetResult(Android.App.Result.Ok, intent);
					Activity.Finish();
				}
			}
		}

		private View GetAdapter(int position, SearchResult item, View view)
		{
			if (view == null)
			{
				// Rows are inflated only when the list supplies no view to reuse; reused rows are
				// fully overwritten below.
				view = Activity.LayoutInflater.Inflate(Resource.Layout.RowJobItemTest, null);
			}

			view.FindViewById<TextView>(Resource.Id.testCodeTextView).Text = TextHelper.AppendDetails(string.Empty, false, string.Empty, item.Title);
			
			TextView subGroupTextView = view.FindViewById<TextView>(Resource.Id.textDetails);
			subGroupTextView.Text = TextHelper.AppendDetails(string.Empty, false, Strings.SubGroup, item.Details);
			// A blank sub-group line is set to Gone so the row does not keep an empty gap.
			SetTextVisibility(subGroupTextView);

			// The item number is built first and passed as the starting text for the serial-number
			// call, so both end up on the single textDetails2 line.
			string stockDetails = TextHelper.AppendDetails(string.Empty, true, Strings.ItemNumber, item.Value);
			
			view.FindViewById<TextView>(Resource.Id.textDetails2).Text = TextHelper.AppendDetails(stockDetails, true, Strings.SerialNo, item.Details2);

			void SetTextVisibility(TextView textView)
			{
				textView.Visibility = string.IsNullOrWhiteSpace(textView.Text) ? ViewStates.Gone : ViewStates.Visible;
			}

			return view;
		}
	}
}

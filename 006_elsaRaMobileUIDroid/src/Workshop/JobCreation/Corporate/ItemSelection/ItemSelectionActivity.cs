/*
 * Hosts the stock-item search used when picking an item for a corporate job and returns the picked
 * item to the screen that started it. The controller is built from Intent extras: the account
 * number, the job type as a JSON-serialised enum, and whether a direct-allocation item already
 * exists. The controller calls ReturnSelectedItem, which hands the serialized item back as an Ok
 * result and closes the activity.
 */
using System;
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection;
using elsaRa.Mobile.Core.Search.TextManagers;
using elsaRa.Mobile.UI.Droid.Search.MVVMSearch;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection
{
	[Activity(Label = "@string/ItemSelection")]
	class ItemSelectionActivity : MVVMSearchActvityBase<ItemSelectionController, SearchResult>
	{
		public const string IsDirectAllocationItemKey = "IsDirectAllocationItemKey";
		public const string HasDirectAllocationItemKey = "HasDirectAllocationItemKey";
		
		public string accountNumber;
		public WorksOrder.TypeEnum jobType;
		public bool hasDirectAllocation;

		protected override ItemSelectionController BuildNewController()
		{
			accountNumber = Intent.GetStringExtra("AccountNumberKey");

			var serializedJobType = Intent.GetStringExtra("JobTypeKey");
			// JobTypeKey must hold a WorksOrder.TypeEnum serialised as JSON, not a plain string
			// name.
			jobType = JsonConvert.DeserializeObject<WorksOrder.TypeEnum>(serializedJobType);

			// Without this extra the controller is told that no direct-allocation item is present.
			hasDirectAllocation = Intent.GetBooleanExtra(HasDirectAllocationItemKey, false);

			return new ItemSelectionController(Session, ReturnSelectedItem, new StockItemSearchTextManager(), accountNumber, jobType, hasDirectAllocation);
		}

		protected override string FragmentTag => "ItemSelectionFragment";

		protected override Func<Fragment> FragmentConstructor => () => new ItemSelectionFragment();

		/// <summary>
		/// Used as the controller's callback; the flag defaults to false, so an ordinary selection
		/// is reported as not being a direct-allocation item.
		/// </summary>
		private void ReturnSelectedItem(string serializedItem, bool isDirectAllocationItem = false)
		{
			Intent intent = new Intent();
			intent.PutExtra(SelectedItemKey, serializedItem);
			intent.PutExtra(IsDirectAllocationItemKey, isDirectAllocationItem);
			SetResult(Result.Ok, intent);
			Finish();
		}
	}
}

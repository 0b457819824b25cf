/*
 * Searches stock item contracts for the item number and account passed in the launching intent,
 * and returns the chosen contract to the caller. GetController builds the search controller from
 * those intent extras. OnCreate binds the controller's result list to the adapter. A tap sends
 * back the contract number, account number and account name under the key constants below, then
 * closes the screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;

namespace elsaRa.Mobile.UI.Droid.Stock.DamageRegistration
{
	[Activity(Label = "@string/ContractSearch")]
	internal class ContractSearchActivity : SearchActivityBase<ContractSearchController, GetStockItemContractDetailsResult, ContractSelectionAdapter>
	{
		public const string itemNoKey = "itemNoKey";
		public const string contractKey = "contractKey";
		public const string acctNoKey = "acctNoKey";
		public const string acctNameKay = "acctNameKey";

		protected override ContractSearchController GetController()
		{
			// GetStringExtra yields null for a missing extra, so a caller that leaves out either
			// key passes null to the controller.
			var itemNo = Intent.GetStringExtra(ContractSearchActivity.itemNoKey);
			var acctNo = Intent.GetStringExtra(ContractSearchActivity.acctNoKey);
			return new ContractSearchController(Session, itemNo, acctNo);
		}

		protected override void OnListItemClick(ListView l, View v, int position, long id)
		{
			var item = adapter[position];

			Intent intent = new Intent();
			intent.PutExtra(contractKey, item.ContNo);
			intent.PutExtra(acctNoKey, item.Acct);
			intent.PutExtra(acctNameKay, item.AcctName);
			// The caller reads these extras in its OnActivityResult under the same key constants.
			SetResult(Result.Ok, intent);
			Finish();
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			adapter = new ContractSelectionAdapter(this, controller.Results);
			ListAdapter = adapter;
		}
	}
}

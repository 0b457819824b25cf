/*
 * Builds each contract search row from one result, using the shared stsearchdetailslist layout.
 * The top line holds the account name followed by the account number. The first detail line holds
 * the delivery name and postcode. The second detail line holds the contract label and number. A
 * detail line whose text ends up blank or whitespace is collapsed with ViewStates.Gone so it takes
 * no space.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.Stock.DamageRegistration
{
	internal class ContractSelectionAdapter : AdapterBase<GetStockItemContractDetailsResult>, ISearchAdapter<GetStockItemContractDetailsResult>
	{
		public ContractSelectionAdapter(Activity context, List<GetStockItemContractDetailsResult> items)
			: base(context, items)
		{ }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// The layout is resolved through the base class with convertView, so recycled rows
			// reach this method already inflated.
			View itemView = GetLayout(convertView, Resource.Layout.stsearchdetailslist);
			var fuelItem = this[position];

			var txtAccountInfo = itemView.FindViewById<TextView>(Resource.Id.txtItemInfo1);
			var txtAddress = itemView.FindViewById<TextView>(Resource.Id.txtDetail1);
			var txtContract = itemView.FindViewById<TextView>(Resource.Id.txtDetail2);

			// The account line is built in two steps: the name is appended to an empty string
			// first, then the account number is appended after it with the flag set to true.
			var accountInfo = TextHelper.AppendDetails(string.Empty, false, string.Empty, fuelItem.AcctName);
			txtAccountInfo.Text = TextHelper.AppendDetails(accountInfo, true, string.Empty, fuelItem.Acct);

			// Name and postcode are chained the same way, so the postcode follows the delivery
			// name on one line.
			var address = TextHelper.AppendDetails(string.Empty, true, string.Empty, fuelItem.DelName);
			address = TextHelper.AppendDetails(address, true, string.Empty, fuelItem.DelPostcode);
			txtAddress.Text = address;

			txtContract.Text = TextHelper.AppendDetails(string.Empty, false, string.Empty, Strings.Contract + " " + fuelItem.ContNo);

			// If txtAddress doesn't have text, hide it
			txtAddress.Visibility = string.IsNullOrWhiteSpace(txtAddress.Text)
				? ViewStates.Gone
				: ViewStates.Visible;

			// If txtContract doesn't have text, hide it
			txtContract.Visibility = string.IsNullOrWhiteSpace(txtContract.Text)
				? ViewStates.Gone
				: ViewStates.Visible;

			return itemView;
		}
	}
}

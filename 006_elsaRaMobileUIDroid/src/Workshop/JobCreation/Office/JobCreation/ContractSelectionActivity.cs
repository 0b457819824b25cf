/*
 * Lets the user pick one contract from a list supplied by the calling screen and returns the
 * choice as the activity result. The list arrives as a string extra under ContractListKey, which
 * BuildNewController hands to the controller. AssignAdapter then binds controller.Contracts to a
 * list adapter. Tapping a row stores that item's JSON under SelectedContractKey, sets Result.Ok
 * and closes the screen. The nested adapter fills each row with account, delivery and contract
 * text and collapses blank lines.
 */
using System.Collections.Generic;

using Android.App;

using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

using Android.Views;
using Android.Widget;
using Android.Content;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.JobCreation
{
    [Activity(Label = "@string/ContractSelection")]

    class ContractSelectionActivity : SimpleTypedActivityListBase<ContractSelectionController>
    {
        // Intent Data
        public const string ContractListKey = "ContractListKey";

        // Return Data
        public const string SelectedContractKey = "SelectedContractKey";

        /// <summary>
        /// Set in AssignAdapter; OnListItemClick indexes into it, so clicks depend on the adapter
        /// having been assigned first.
        /// </summary>
        private ContractSelectionAdapter adapter;

        protected override string TaskFragmentTag
        {
            get { return "ContractSelectionActivity"; }
        }

        protected override void AssignAdapter()
        {
            adapter = new ContractSelectionAdapter(this, controller.Contracts);
            ListAdapter = adapter;
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The clicked position matches the adapter's item order, which is the order of
            // controller.Contracts.
            ContractSelectionController.ContractListItem item = adapter[position];

            // Only the chosen item's JSON goes back; the list itself is not returned.
            Intent returnIntent = new Intent();
            returnIntent.PutExtra(SelectedContractKey, item.GetItemJson());

            SetResult(Result.Ok, returnIntent);
            Finish();
        }

        protected override ContractSelectionController BuildNewController()
        {
            // The extra is passed on unparsed; if the starting intent lacks it, GetStringExtra
            // returns null.
            return new ContractSelectionController(Intent.GetStringExtra(ContractListKey));
        }

        internal class ContractSelectionAdapter : AdapterBase<ContractSelectionController.ContractListItem>
        {
            public ContractSelectionAdapter(Activity context, List<ContractSelectionController.ContractListItem> items) : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // convertView may be a recycled row, so every field below is rewritten for this
                // position.
                View view = GetLayout(convertView, Resource.Layout.ContractSelectionListItem);

                ContractSelectionController.ContractListItem item = this[position];

                TextView textViewAccountName = view.FindViewById<TextView>(Resource.Id.textViewAccountName);
                TextView textViewDeliveryDetails = view.FindViewById<TextView>(Resource.Id.textViewDeliveryDetails);
                TextView textViewContractNumber = view.FindViewById<TextView>(Resource.Id.textViewContractNumber);

                string accountName = TextHelper.AppendDetails(string.Empty, false, string.Empty, item.AccountName);
                // The account name and Acct are joined into one line, as are the delivery name and
                // postcode below.
                textViewAccountName.Text = TextHelper.AppendDetails(accountName, true, string.Empty, item.Acct);

                string deliveryDetails = TextHelper.AppendDetails(string.Empty, true, string.Empty, item.DelName);
                deliveryDetails = TextHelper.AppendDetails(deliveryDetails, true, string.Empty, item.DelPostcode);

                textViewDeliveryDetails.Text = deliveryDetails;

                textViewContractNumber.Text = TextHelper.AppendDetails(string.Empty, false, string.Empty, Strings.Contract + " " + item.ContNo);

                // Both visibility states are assigned every time, so a recycled row hidden for an
                // earlier item shows again when its text is present.
                textViewDeliveryDetails.Visibility = string.IsNullOrWhiteSpace(textViewDeliveryDetails.Text) ? ViewStates.Gone : ViewStates.Visible;
                textViewContractNumber.Visibility = string.IsNullOrWhiteSpace(textViewContractNumber.Text) ? ViewStates.Gone : ViewStates.Visible;

                return view;
            }
        }
    }
}

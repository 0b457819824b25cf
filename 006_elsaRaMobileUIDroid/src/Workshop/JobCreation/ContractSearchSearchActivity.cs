/*
 * Lets the user search contracts and hands the chosen one back to the screen that opened it. The
 * shared search base supplies the controller from GetController, and OnCreate binds a list adapter
 * to the controller's Results list. Each row shows the contract number, its details and a status
 * text. Tapping a row puts contract number, details, account number and account name into a result
 * Intent under the key constants below, sets Result.Ok and closes the screen.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Helpers;
using elsaRa.Mobile.UI.Droid.Search;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation
{
    [Activity(Label = "@string/Contract")]
    class ContractSearchSearchActivity : SearchActivityBase<ContractNumberSearchController, ContractDetailSearchResults, ContractSearchSearchActivity.ContractDetailSearchResultAdapter>
    {
        /// <summary>
        /// Extra keys for the result Intent; the calling activity reads the chosen contract's
        /// values back with these same strings.
        /// </summary>
        public const string ContNoKey = "ContNoKey";
        public const string DetailsKey = "DetailsKey";
        public const string AcctNoKey = "AcctNoKey";
        public const string AcctNameKey = "AcctNameKey";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The adapter wraps the controller's Results list, so the controller must already
            // exist when this runs; that is why base.OnCreate comes first.
            this.adapter = new ContractDetailSearchResultAdapter(this, controller.Results);
            this.ListAdapter = this.adapter;
        }

        protected override ContractNumberSearchController GetController()
        {
            return new ContractNumberSearchController(Session);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The position indexes the adapter's items, which are the rows currently on screen.
            var item = this.adapter[position];

            var resultIntent = new Intent();

            resultIntent.PutExtra(ContNoKey, item.ContNo);
            resultIntent.PutExtra(DetailsKey, item.Details);
            resultIntent.PutExtra(AcctNoKey, item.AcctNo);
            resultIntent.PutExtra(AcctNameKey, item.AcctName);

            // Result.Ok tells the caller the extras hold a real choice; Finish then returns
            // control to it.
            SetResult(Result.Ok, resultIntent);

            this.Finish();
        }

        internal class ContractDetailSearchResultAdapter : AdapterBase<ContractDetailSearchResults>, ISearchAdapter<ContractDetailSearchResults>
        {
            public ContractDetailSearchResultAdapter(Activity context, List<ContractDetailSearchResults> items) : base(context, items)
            {
            }

            /// <summary>
            /// A recycled convertView is reused when there is one, and a row layout is inflated
            /// only when it is null.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                ContractDetailSearchResults item = this[position];
                var view = convertView ?? cdt.LayoutInflater.Inflate(Resource.Layout.basic_list_item_2_line, null);

                var txtContNo = view.FindViewById<TextView>(Resource.Id.txtFirstLine);
                var txtDetails = view.FindViewById<TextView>(Resource.Id.txtSecondLine);
                var textContractStatus = view.FindViewById<TextView>(Resource.Id.txtThirdLine);

                txtContNo.Text = item.ContNo;
                txtDetails.Text = item.Details;
                // Details2 is a contract status value turned into display text by the helper, not
                // a raw string.
                textContractStatus.Text = new ContractStatusToStringHelper().GetStringFromEnum(item.Details2);

                return view;
            }

        }
    }
}

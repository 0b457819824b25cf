/*
 * Lets the user pick one account from a list that the caller passes as JSON in the launch intent.
 * The chosen account number is returned as an Ok result, along with the caller's Target and
 * SearchText values, which are sent back unchanged so the caller can tell which request the answer
 * belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    [Activity(Label = "@string/ItemOffhire")]
    class SelectAccount : ListActivityBase
    {
        public const string SerializedAccountDetails = "AccountDetailsKey";
        public const string ResultKey = "Result";
        public const string TargetKey = "Target";
        public const string SearchTextKey = "SearchText";

        private string target;
        private string searchText;
        private List<OffHireItemsContractsCustomersResults> values;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            //This has happened
            if (Session == null)
                return;

            // Runs only when a session exists, so without one the screen shows no layout and no
            // list.
            SetContentView(Resource.Layout.SelectAccount);// Set our view from the "main" layout resource

            //Set the locked text
            this.FindViewById<TextView>(Resource.Id.txtCurrentLabel).SetText(Resource.String.labelCurrentAccount);
            this.FindViewById<TextView>(Resource.Id.txtAccountDesc).SetText(Resource.String.phSelectAccount);

            target = Intent.GetStringExtra(TargetKey);
            searchText = Intent.GetStringExtra(SearchTextKey);
            // The SerializedAccountDetails extra holds a JSON array of
            // OffHireItemsContractsCustomersResults.
            values = JsonConvert.DeserializeObject<List<OffHireItemsContractsCustomersResults>>(Intent.GetStringExtra(SerializedAccountDetails)).ToList();

            ListAdapter = new ResultAdapter(this, values);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // Reads from values, the same list the adapter was built with, so the position matches
            // the tapped row.
            var offHireItemsCustomersResults = values[position];

            var resultIntent = new Intent();
            resultIntent.PutExtra(ResultKey, offHireItemsCustomersResults.AccountNumber);
            resultIntent.PutExtra(TargetKey, target);
            resultIntent.PutExtra(SearchTextKey, searchText);
            SetResult(Result.Ok, resultIntent);
            Finish();
        }

        /// <summary>
        /// A null list passed to the constructor is replaced with an empty one, so Count is then 0.
        /// </summary>
        private class ResultAdapter : BaseAdapter<OffHireItemsContractsCustomersResults>
        {
            private Activity context;
            private List<OffHireItemsContractsCustomersResults> items;

            public ResultAdapter(Activity context, List<OffHireItemsContractsCustomersResults> items)
            {
                this.context = context;
                this.items = items ?? new List<OffHireItemsContractsCustomersResults>();
            }

            public override int Count { get { return items.Count; } }

            public override OffHireItemsContractsCustomersResults this[int position] { get { return items[position]; } }

            public override long GetItemId(int position) { return 0; }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // A recycled row is reused; only a missing one is inflated.
                var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.account_list_item, null);

                var txtTitle = view.FindViewById<TextView>(Resource.Id.accountTitle);
                var txtReference = view.FindViewById<TextView>(Resource.Id.accountNumber);
                var txtSelected = view.FindViewById<TextView>(Resource.Id.selectedAccountDesc);

                txtTitle.Text = items[position].AccountName;
                txtReference.Text = items[position].AccountNumber;
                // The selected-account text is always hidden in this list.
                txtSelected.Visibility = ViewStates.Gone;

                return view;
            }

            public void UpdateItems(List<OffHireItemsContractsCustomersResults> items)
            {
                this.items = items;
                this.NotifyDataSetChanged();
            }
        }
    }
}

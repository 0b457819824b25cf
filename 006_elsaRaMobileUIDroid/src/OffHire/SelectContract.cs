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
    /// <summary>
    /// Picks one contract from the contract search results passed in as JSON. It returns the
    /// contract number with the caller's target; in corporate sessions the row's item number is
    /// returned as well, to be processed against the chosen contract.
    /// </summary>
    [Activity(Label = "@string/ContractSelection")]
    class SelectContract : ListActivityBase
    {
        public const string SerializedContractDetails = "ContractDetilasKey";
        public const string ResultKey = "Result";
        public const string TargetKey = "Target";
        public const string ItemKey = "ItemKey";
        public const string IsResultItemKeyKey = "IsResultItemKey";

        private string target;
        private List<SelectContractResults> values;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (Session == null)
                return;

            target = Intent.GetStringExtra(TargetKey);
            values = JsonConvert.DeserializeObject<List<SelectContractResults>>(Intent.GetStringExtra(SerializedContractDetails)).ToList();

            ListAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, values.Select(a => a.ContractDetails).ToList());
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var selected = values[position];

            var resultIntent = new Intent();
            resultIntent.PutExtra(ResultKey, selected.ContNo);
            resultIntent.PutExtra(TargetKey, target);
            // The search lists one row per item in corporate sessions, so the item is processed
            // against the contract; otherwise the scanned line takes the contract.
            if (Session.IsCorporate && !string.IsNullOrWhiteSpace(selected.ItemNo))
            {
                resultIntent.PutExtra(ItemKey, selected.ItemNo);
                resultIntent.PutExtra(IsResultItemKeyKey, true);
            }
            SetResult(Result.Ok, resultIntent);
            Finish();
        }
    }
}

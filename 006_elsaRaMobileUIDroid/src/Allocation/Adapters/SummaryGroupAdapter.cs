namespace elsaRa.Mobile.UI.Droid.Allocation.Adapters
{
    using Android.App;
    using Android.Views;
    using Android.Widget;
    using elsaRa.Mobile.CommonData.Models;
    using System.Collections.Generic;

    /// <summary>
    /// Summary rows never show the item type, because the label building in the base adapter is
    /// skipped.
    /// </summary>
    internal class SummaryGroupAdapter : AllocationGroupAdapter
    {
        public SummaryGroupAdapter(Activity context, List<ContractPrepListItem> items) : base(context, items)
        {
        }

        protected override void SetType(View view, ContractPrepListItem item)
        {
            var typeText = view.FindViewById<TextView>(Resource.Id.item_type_data_text);
            typeText.Visibility = ViewStates.Gone;
        }
    }
}

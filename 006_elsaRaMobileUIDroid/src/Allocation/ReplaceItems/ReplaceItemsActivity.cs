/*
 * Lets the user pick a stock item to replace one item of a packing list. GetController reads the
 * current item as JSON from the CurrentItem extra and builds the controller around it, and
 * OnCreate binds the controller's results to the list. A tapped result is checked for stock
 * against the item's contract. If stock is available the swap is returned at once, and otherwise
 * only after the user agrees, with the stock check overridden.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.Allocations.ReplaceItems;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Allocation.ReplaceItems
{
    /// <summary>
    /// Search for the stock item that replaces one item of a hire packing list; the chosen swap
    /// goes back to the caller as a ReplaceItemsDTO.
    /// </summary>
    [Activity(Label = "@string/ReplaceItems")]
    class ReplaceItemsActivity : SearchActivityBase<ReplaceItemsController, StockItemSearchResult, StockSearchResultAdapter>
    {
        public const string CurrentItemKey = "CurrentItem";
        public const string ReplaceItemsKey = "ReplaceItems";

        ContractPrepListItem currentItem;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // With no session nothing is bound.
            if (Session == null) return;

            adapter = new StockSearchResultAdapter(this, controller.Results);
            ListAdapter = adapter;
        }

        protected override ReplaceItemsController GetController()
        {
            // currentItem is set here, and OnListItemClick later reads its ContNo.
            currentItem = JsonConvert.DeserializeObject<ContractPrepListItem>(Intent.GetStringExtra(CurrentItemKey));
            return new ReplaceItemsController(Session, currentItem);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);
            var item = adapter[position];
            var contractHelper = new ContractHelperAllocations(Session, Session.MobileSystemOptions.GetFilterByModeAllocation(Session));
            // Availability is checked for the tapped item number against the current item's
            // contract.
            var availability = controller.CheckAvailableStock(new StockItemAvailabilityHelper(Session), item.ItemNo, currentItem.ContNo, contractHelper);

            if (availability == StockItemEnums.ItemAvailability.Available)
                ReturnItems(item, false);
            else
                DialogHelper.ShowYesNo(this, Title, Resources.GetString(Resource.String.Not_enough_stock_are_you_sure), () => ReturnItems(item, true), () => { });
        }

        void ReturnItems(StockItemSearchResult item, bool overrideStockCheck)
        {
            var resultIntent = new Intent();
            // The controller builds the DTO, which goes back as JSON under ReplaceItemsKey with
            // Result.Ok.
            resultIntent.PutExtra(ReplaceItemsKey, JsonConvert.SerializeObject(controller.CreateItemsToPassBack(item, overrideStockCheck)));
            SetResult(Result.Ok, resultIntent);
            Finish();
        }
    }
}

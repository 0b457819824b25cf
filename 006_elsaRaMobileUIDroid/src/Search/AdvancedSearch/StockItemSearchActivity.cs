/*
 * Stock item search screen with many filters. ShowSearch copies the search text, filter, item
 * type, customer, depot, group code, product group and three flags from the event args into intent
 * extras, and GetController sets the matching properties on a StockItemSearchController. The key
 * constants link those two sides, so a renamed key must change in both places.
 */
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core.Search.TextManagers;
using elsaRa.Mobile.UI.Droid.Common;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/ItemSearch", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class StockItemSearchActivity : AdvancedSearchBase
    {
        /// <summary>
        /// Intent extra keys; each one is written in GetIntent and read back in GetController.
        /// </summary>
        public const string TypeKey = "Type";
        public const string CustomerKey = "Customer";
        public const string DepotKey = "Depot";
        public const string GroupCodeKey = "GroupCode";
        public const string ProductGroupKey = "ProductGroup";
        public const string MandatoryInspectionKey = "MandatoryInspection";
        public const string ShowComponentItemsKey = "ShowComponentItemsKey";
        public const string FromLoggedInDepot = "FromLoggedInDepot";

        /// <summary>
        /// The overloads let either an activity or a fragment receive the result for the given
        /// request code.
        /// </summary>
        public static void ShowSearch(Activity activity, int requestCode, ShowAdvancedStockItemSearchEventArgs e)
        {
            var intent = GetIntent(activity, e);
            activity.StartActivityForResult(intent, requestCode);
        }

        public static void ShowSearch(Fragment fragment, int requestCode, ShowAdvancedStockItemSearchEventArgs e)
        {
            var intent = GetIntent(fragment.Activity, e);
            fragment.StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// Absent extras give Type 0 cast to StockItemType, null for the text filters, and false
        /// for MandatoryInspection, ShowComponentItems and OnlyFindItemsFromLoggedInDepot.
        /// </summary>
        protected override AdvancedSearchControllerBase GetController()
        {
            return new StockItemSearchController((IAppServices)Session, new StockItemSearchTextManager()) 
            { 
                Type = (StockItemType)Intent.GetIntExtra(TypeKey, 0),
                Customer = Intent.GetStringExtra(CustomerKey),
                Depot = Intent.GetStringExtra(DepotKey),
                GroupCode = Intent.GetStringExtra(GroupCodeKey),
                ProductGroup = Intent.GetStringExtra(ProductGroupKey),
                MandatoryInspection = Intent.GetBooleanExtra(MandatoryInspectionKey, false),
                ShowComponentItems = Intent.GetBooleanExtra(ShowComponentItemsKey, false),
                OnlyFindItemsFromLoggedInDepot = Intent.GetBooleanExtra(FromLoggedInDepot, false)
            };
        }

        /// <summary>
        /// Shared by both ShowSearch overloads, so an activity and a fragment launch the screen
        /// with the same extras.
        /// </summary>
        private static Intent GetIntent(Activity activity, ShowAdvancedStockItemSearchEventArgs e)
        {
            var intent = new Intent(activity, typeof(StockItemSearchActivity));
            intent.PutExtra(SearchTextKey, e.SearchText);
            intent.PutExtra(FilterKey, e.SearchFilter);
            // The item type travels as its int value and is cast back to StockItemType when the
            // controller is built.
            intent.PutExtra(TypeKey, (int)e.Type);
            intent.PutExtra(CustomerKey, e.Customer);
            intent.PutExtra(DepotKey, e.Depot);
            intent.PutExtra(GroupCodeKey, e.GroupCode);
            intent.PutExtra(ProductGroupKey, e.ProductGroup);
            intent.PutExtra(MandatoryInspectionKey, e.MandatoryInspection);
            intent.PutExtra(ShowComponentItemsKey, e.ShowComponentItems);
            // The FromLoggedInDepot flag becomes OnlyFindItemsFromLoggedInDepot on the controller.
            intent.PutExtra(FromLoggedInDepot, e.FromLoggedInDepot);

            return intent;
        }
    }
}

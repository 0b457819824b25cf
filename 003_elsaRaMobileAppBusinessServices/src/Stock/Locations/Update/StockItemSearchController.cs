/*
 * Searches for stock items whose location can be updated, either online through a
 * StockLocationSearch transaction or offline against the local StockItemCorporate table. Each web
 * result is parsed and checked for an item number. It is then stored in place of any row with the
 * same item number and added to the list. The selected item is handed on as JSON, which
 * UpdateLocationControllerBase parses back into the same type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update
{
    public class StockItemSearchController : MVVMSearchControllerBase<LocationStockItemSearchResult, LocationStockItemSearchResult>, IMVVMController
    {
        public StockItemSearchController(IAppServices session, Action<string> openDetailsActivity) : base(session, openDetailsActivity)
        {
        }

        public override TransactionType SearchTransactionType => TransactionType.StockLocationSearch;

        public LocationStockItemSearchResult DeserializeResult(string result)
        {
            LocationStockItemSearchResult webResult = JsonConvert.DeserializeObject<LocationStockItemSearchResult>(result);

            // An item number is required. JSON null yields a null object, which makes this check
            // throw as well.
            if (webResult.ItemNo == null)
            {
                throw new NullReferenceException(nameof(webResult.ItemNo));
            }

            return webResult;
        }

        protected override IEnumerable<LocationStockItemSearchResult> GetItemsFromInternalDb(string searchText)
        {
            // Matches the text in either the item number or the barcode. Unique items must be at
            // the logged-in depot, and non-unique items must have a stock depot for it. For
            // example, a unique item that matches the text but is held at depot 2 is left out when
            // the session depot is 3.
            var items = session.DBData.GetTable<StockItemCorporate>().Where(stock =>
                    (stock.ItemNo.Contains(searchText) || stock.Barcode.Contains(searchText)) && (stock.Unique && stock.CurrentDepot == session.Depot ||
                                                                                                    (stock.Unique == false &&
                                                                                                     stock.DoesStockDepotExistForLoggedInDepot)))
                   .Select(stock => new LocationStockItemSearchResult()
                    {
                        ItemNo = stock.ItemNo,
                        Description = stock.Description,
                        Unique = stock.Unique ? 1 : 0,
                        Location = stock.Location,
                        SubGroup = stock.GrpCode,
                    })
                   .ToList();

            return items;
        }

        protected override void SaveResult(LocationStockItemSearchResult webResult, List<LocationStockItemSearchResult> searchResults)
        {
            // Replacing by item number keeps one stored row per item when the same item comes back
            // again.
            session.DBData.DeleteByFilter<LocationStockItemSearchResult>(a => a.ItemNo == webResult.ItemNo);
            session.DBData.Save(webResult);
            searchResults.Add(webResult);
        }

        protected override string GetDetailsData(LocationStockItemSearchResult selectedItem)
        {
            return JsonConvert.SerializeObject(selectedItem);
        }

        protected override string GetSerializedParameters()
        {
            // The search configuration is nested as a JSON string inside the parameters.
            string advSearchConfigRequestString = JsonConvert.SerializeObject(session.MobileSystemOptions.GetSearchConfig());

            LocationStockItemSearchParameters SearchParameters = new LocationStockItemSearchParameters
            {
                LangId = session.Userlicence.LanguageId,
                ItemNumber = SearchText,
                Depot = session.Depot,
                SerializedAdvancedSearchConfig = advSearchConfigRequestString,
                IsMultipleBarcodeOptionOn = session.SystemOptions.MultipleBarcodes
            };

            return JsonConvert.SerializeObject(SearchParameters);
        }
    }
}

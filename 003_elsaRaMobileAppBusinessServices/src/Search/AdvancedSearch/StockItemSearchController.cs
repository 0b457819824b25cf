/*
 * Searches stock items and fills Results, then raises completion. When the session is online it
 * sends the filter properties, session options and a JSON search config as one transaction and
 * uses the returned JSON as the result list. Offline, GetStockItemsFromInternalDB filters the
 * local item table and AddResult formats each row. ReplaceComponentItemsWithComposedItems then
 * swaps component items for the items composed from them, except in office sessions. Results is
 * rebuilt on every Search, so the filter properties must be set before calling it. Online sends
 * session.Depot, while the offline depot filter reads the Depot property.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
    public class StockItemSearchController : AdvancedSearchControllerBase
    {
        private readonly ItemHelper itemHelper;
        private readonly IStockItemSearchTextManager textManager;
        public StockItemSearchController(IAppServices session, IStockItemSearchTextManager textManager) : base(session)
        {
            // All matches none of the type branches in the offline filter, so by default no
            // item-type restriction applies.
            Type = StockItemType.All;
            itemHelper = ItemHelper.GetProductSpecificInstance(session);
            // AddResult asks the text manager for labels on every offline row, so a missing one is
            // rejected here.
            this.textManager = textManager ?? throw new NullReferenceException(nameof(textManager));
        }

        public StockItemType Type { get; set; }
        public string Customer { get; set; }
        public string Depot { get; set; }
        public string GroupCode { get; set; }
        public string ProductGroup { get; set; }
        public bool MandatoryInspection { get; set; }
        public bool ShowComponentItems { get; set; }
        public bool OnlyFindItemsFromLoggedInDepot { get; set; }

        public override void Search(string searchText)
        {
            Results = new List<SearchResult>();

            if (session.Online)
            {
                SearchOnline(searchText);
            }
            else
            {
                SearchOffline(searchText);
            }

            RaiseSearchComplete();
        }

        private void SearchOnline(string searchText)
        {
            // The search config travels as one serialized string inside the parameter object.
            var config = JsonConvert.SerializeObject(session.MobileSystemOptions.GetSearchConfig());
            // Null or empty Customer, ProductGroup and GroupCode are all sent as string.Empty, so
            // the server never receives null for them.
            var searchParams = new SearchForStockItemParameters
            {
                SearchText = searchText,
                SearchFilter = SearchFilter,
                Type = (int)Type,
                Customer = !string.IsNullOrEmpty(Customer) ? Customer : string.Empty,
                ProductGroup = !string.IsNullOrEmpty(ProductGroup) ? ProductGroup : string.Empty,
                GroupCode = !string.IsNullOrEmpty(GroupCode) ? GroupCode : string.Empty,
                UseMultiLanguageDescription = session.SystemOptions.UseMultiLanguageItemDescriptions,
                LanguageId = session.Userlicence.LanguageId,
                MandatoryInspection = MandatoryInspection,
                Depot = session.Depot,
                ShowComponentItems = ShowComponentItems,
                SerializedAdvancedSearchConfig = config,
                OnlyFindItemsFromLoggedInDepot = OnlyFindItemsFromLoggedInDepot,
                IsMultipleBarcodesOptionOn = session.SystemOptions.MultipleBarcodes
            };

            var result = session.ExecuteTransaction(CommonData.Enums.TransactionType.SearchForAdvancedStock, searchParams);

            // A failed transaction or a null payload leaves Results as the empty list created in
            // Search, and completion is still raised.
            if ((result.Success) && (result.DataString != null))
            {
                var template = JsonConvert.DeserializeObject<List<SearchResult>>(result.DataString);
                Results = template;
            }
        }

        private void SearchOffline(string searchText)
        {
            foreach (var item in GetStockItemsFromInternalDB(searchText))
            {
                AddResult(item.ItemNo, item.Description, item.GrpCode, string.Empty, item.SerialNo);
            }

            ReplaceComponentItemsWithComposedItems(searchText);
        }

        private List<StockItem> GetStockItemsFromInternalDB(string searchText)
        {
            // Each Where below narrows this sequence lazily, and nothing is materialized until
            // ToList, so the filters combine as a logical AND.
            IEnumerable<StockItem> allItems = itemHelper.GetProductSpecifcTableQuery();

            // The search text is matched as a substring against eight columns, and an empty text
            // matches every row. Sorting by ItemNo happens before Take(100), so the 100 lowest
            // item numbers that pass every filter are kept.
            allItems = allItems.Where(i => i.ItemNo.Contains(searchText) ||
                             i.Description.Contains(searchText) ||
                             i.Description2.Contains(searchText) ||
                             i.Description3.Contains(searchText) ||
                             i.Barcode.Contains(searchText) ||
                             i.SerialNo.Contains(searchText) ||
                             i.GrpCode.Contains(searchText) ||
                             i.PGroup.Contains(searchText)).OrderBy(i => i.ItemNo);

            if (!string.IsNullOrEmpty(Customer))
            {
                allItems = allItems.Where(x => x.CustomerCode == Customer);
            }

            if (!string.IsNullOrEmpty(ProductGroup))
            {
                allItems = allItems.Where(x => x.PGroup == ProductGroup);
            }

            if (!string.IsNullOrEmpty(GroupCode))
            {
                allItems = allItems.Where(x => x.GrpCode == GroupCode);
            }

            // Only items with a test code other than the empty string pass when inspection is
            // required.
            if (MandatoryInspection)
            {
                allItems = allItems.Where(x => x.MandatoryInspectionTestCode != string.Empty);
            }

            // Non-unique items always pass, and unique items pass only when their current depot
            // equals Depot. The filter is skipped when Depot is blank, even if the flag is set.
            if (OnlyFindItemsFromLoggedInDepot && !string.IsNullOrWhiteSpace(Depot))
            {
                allItems = allItems.Where(x => !x.Unique || (x.Unique && x.CurrentDepot == Depot));
            }

            // SearchFilter is read as bit flags. With both Active and Unique set, only items that
            // are both active and unique survive.
            var flags = (StockItemSearchFilter)SearchFilter;

            if (flags.HasFlag(StockItemSearchFilter.Active))
            {
                allItems = allItems.Where(x => x.Active);
            }

            if (flags.HasFlag(StockItemSearchFilter.Unique))
            {
                allItems = allItems.Where(x => x.Unique);
            }

            // Equipment accepts four item types. NonUniqueWithConStock tests ConStock instead of
            // type. ComponentGroups keeps items whose item number equals their group code. Any
            // other Type value adds no filter.
            if (Type == StockItemType.NonUnique)
            {
                allItems = allItems.Where(x => x.Type == StockItemEnums.ItemType.NonUnique);
            }
            else if (Type == StockItemType.Unique)
            {
                allItems = allItems.Where(x => x.Type == StockItemEnums.ItemType.Unique);
            }
            else if (Type == StockItemType.Equipment)
            {
                allItems = allItems.Where(x => (x.Type == StockItemEnums.ItemType.NonUnique) || (x.Type == StockItemEnums.ItemType.Unique) || (x.Type == StockItemEnums.ItemType.LowCostUnique || (x.Type == StockItemEnums.ItemType.Composite)));
            }
            else if (Type == StockItemType.NonUniqueWithConStock)
            {
                allItems = allItems.Where(x => x.ConStock != 0);
            }
            else if (Type == StockItemType.CompositeAndUnique)
            {
                allItems = allItems.Where(x => (x.Type == StockItemEnums.ItemType.Unique) || (x.Type == StockItemEnums.ItemType.Composite));
            }
            else if (Type == StockItemType.ComponentGroups)
            {
                allItems = allItems.Where(x => x.ItemNo == x.GrpCode);
            }

            allItems = allItems.Take(100);

            return allItems.ToList();
        }

        /// <summary>
        /// The output is Title as the description, Details as the sub-group with its label plus the
        /// group description, and Details2 as the item number and serial. Value holds the item
        /// number, which ReplaceComponentItemsWithComposedItems matches on.
        /// </summary>
        private void AddResult(string itemNo, string description, string subGroup, string groupDescription, string serialNo)
        {
            var details = TextHelper.AppendDetails(string.Empty, false, string.Empty, description);
            var details2 = TextHelper.AppendDetails(string.Empty, false, textManager.SubGroup(), subGroup);
            details2 = TextHelper.AppendDetails(details2, true, string.Empty, groupDescription);

            var details3 = TextHelper.AppendDetails(string.Empty, true, textManager.ItemNumber(), itemNo);
            details3 = TextHelper.AppendDetails(details3, true, textManager.SerialNo(), serialNo);

            Results.Add(new SearchResult
            {
                Value = itemNo,
                Title = details,
                Details = details2,
                Details2 = details3
            });
        }

        private void ReplaceComponentItemsWithComposedItems(string searchText)
        {
            // Office sessions keep the plain filtered list.
            if (session.IsOffice)
            {
                return;
            }

            // This collects compositions matching the search text, then adds the exact
            // compositions of every item number already found.
            var stkCompositions = StockCompositionHelper.GetStockCompositionOffline(searchText, session);

            // Get the previously found search items and add the components in.
            foreach (var item in Results)
            {
                // Only stkCompositions grows here, so Results is not changed while it is being
                // enumerated.
                stkCompositions.AddRange(StockCompositionHelper.GetExactStockCompositionOffline(item.Value, session));
            }

            // Any Composed items found now replace the search results.
            foreach (var stkComposition in stkCompositions)
            {
                // The composed item is looked up by running the same filtered search with its item
                // number as text, so the current filters and the 100 cap still apply. The exact
                // ItemNo check then drops substring matches.
                if (!Results.Any(p => p.Value == stkComposition.ItemNo))
                {
                    // First get the item.
                    var stockItem = GetStockItemsFromInternalDB(stkComposition.ItemNo).Where(i => i.ItemNo == stkComposition.ItemNo).ToList();

                    if ((stockItem != null) && (stockItem.Any()))
                    {
                        AddResult(stockItem[0].ItemNo, stockItem[0].Description, stockItem[0].GrpCode, string.Empty, stockItem[0].SerialNo);
                    }
                }

                // Any with the UnderlyingItemNo must be removed.
                var found = Results.FirstOrDefault(a => a.Value == stkComposition.UnderLyingItemNo);

                if (found != null)
                {
                    Results.Remove(found);
                }
            }
        }
    }
}

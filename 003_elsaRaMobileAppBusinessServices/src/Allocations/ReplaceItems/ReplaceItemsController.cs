/*
 * Searches for replacement stock items for a single allocation line and builds the replacement
 * record handed back to the caller. Searches and the next-available lookup are server transactions
 * keyed by the current item's InspRecId, and both give empty results when offline.
 * CreateItemsToPassBack pairs the current line with a new one-quantity line that copies the
 * current line's grouping and display fields.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ReplaceItems
{
    public class ReplaceItemsController : AppServicesSearchControllerBase<StockItemSearchResult>
    {
        private readonly ContractPrepListItem currentItem;

        public ReplaceItemsController(IAppServices session, ContractPrepListItem currentItem) : base(session)
        {
            this.currentItem = currentItem ?? throw new ArgumentNullException(nameof(currentItem));
        }

        /// <summary>
        /// Results are cleared before searching and completion is raised even offline or on
        /// failure, so listeners then see an empty result set.
        /// </summary>
        public override void Search(string searchText)
        {
            Results.Clear();
            SearchOnline(searchText);
            RaiseSearchComplete();
        }

        /// <summary>
        /// Returns null when offline, when the transaction fails, or when it returns no data.
        /// Otherwise it deserializes a single result from the returned JSON.
        /// </summary>
        public StockItemSearchResult GetNextAvailableItem()
        {
            if (session.Online)
            {
                var paras = new ReplaceItemSearchParametersBase { CurrentItemRecId = currentItem.InspRecId };
                var result = session.ExecuteTransaction(TransactionType.GetNextAvailableItem, paras);
                if (result.Success)
                {
                    return result.DataString == null ? null :
                        JsonConvert.DeserializeObject<StockItemSearchResult>(result.DataString);
                }
            }
            return null;
        }

        protected void SearchOnline(string searchText)
        {
            if (session.Online)
            {
                var paras = new ReplaceItemSearchParameters { ItemNumber = searchText, CurrentItemRecId = currentItem.InspRecId };
                var result = session.ExecuteTransaction(TransactionType.GetItemForReplacement, paras);
                if (result.Success)
                {
                    // A null data string becomes an empty list, so Results is never set to null
                    // here.
                    var list = result.DataString == null ? null :
                        JsonConvert.DeserializeObject<List<StockItemSearchResult>>(result.DataString);
                    Results = list ?? new List<StockItemSearchResult>();
                }
            }
        }

        /// <summary>
        /// Offline sessions get Unknown without any check. Online, the contract is loaded through
        /// the helper and the stock check is made for a quantity of 1 with no pending items.
        /// </summary>
        public StockItemEnums.ItemAvailability CheckAvailableStock(IStockItemAvailabilityHelper availabilityHelper, string itemNo, string contNo, IContractHelper contractHelper)
        {
            if (!session.Online)
                return StockItemEnums.ItemAvailability.Unknown;
            var checker = new AllocationStockChecker(session, availabilityHelper);
            var cont = contractHelper.GetContract(contNo, true);
            return checker.CheckStockContract(itemNo, 1, true, cont, string.Empty, new List<AllocationStockChecker.PendingItem>(), false);
        }

        /// <summary>
        /// The new line gets a fresh dummy InspRecId, a quantity of 1 with nothing picked, and a
        /// single transaction input with shortage override on. Its other fields are copied from the
        /// current line so that it sits in the same group and position context.
        /// </summary>
        public ReplaceItemsDTO CreateItemsToPassBack(StockItemSearchResult item, bool overrideStockCheck)
        {
            return new ReplaceItemsDTO
            {
                OldItem = currentItem,
                NewItem = new ContractPrepListItem
                {
                    ItemNo = item.ItemNo,
                    InspRecId = Support.GetDummyRecId(session.AppSettings.ProductType),
                    ContNo = currentItem.ContNo,
                    Container = currentItem.Container,
                    Depot = currentItem.Depot,
                    Description = currentItem.Description,
                    FilterCode = currentItem.FilterCode,
                    FirstInGroup = currentItem.FirstInGroup,
                    ElsaRaGroupType = currentItem.ElsaRaGroupType,
                    IsContainer = currentItem.IsContainer,
                    LastInGroup = currentItem.LastInGroup,
                    ListItemType = currentItem.ListItemType,
                    Location = currentItem.Location,
                    Memo = currentItem.Memo,
                    Parent = currentItem.Parent,
                    ProcessedByRefreshWorker = currentItem.ProcessedByRefreshWorker,
                    ProdGrp = currentItem.ProdGrp,
                    ProjectName = currentItem.ProjectName,
                    ServerQuantityPicked = 0,
                    StateKey = currentItem.StateKey,
                    TotalQuantityToProcess = 1,
                    OverrideStockCheck = overrideStockCheck,
                    TransactionInputs = new List<ContractPrepTranInput> {
                        new ContractPrepTranInput{
                            // The input's Recid comes from its own GetDummyRecId call, separate
                            // from the new line's InspRecId.
                            ItemNo = item.ItemNo,
                            Container = currentItem.Container,
                            Depot = currentItem.Depot,
                            Desc = currentItem.Description,
                            OverrideShortage = true,
                            Quantity = 1,
                            Recid = Support.GetDummyRecId(session.AppSettings.ProductType)
                        }
                    },
                    XHSupplierName = currentItem.XHSupplierName,
                    XHireItem = currentItem.XHireItem
                }
            };
        }
    }
}

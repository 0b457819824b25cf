/*
 * Builds and commits allocation work for a contract by sending transactions through the shared
 * session or by reading its local database tables. Loading takes one of two paths. Online, an
 * Allocations transaction returns rows that are turned into list groups. Offline, contract items
 * are filtered, ordered, given their stock items and then trimmed by the selected filter codes. In
 * both paths a child group is placed directly after its parent when the parent is already in the
 * list. Availability, service-due and contract queries pass through to sub-helpers that the
 * constructor builds from the same session. Write, container-search, swap-item and picker-release
 * calls each send one transaction of their own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SQLite;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.Allocation;
using elsaRa.Mobile.Core.MobileWorkingService;
using ElsaRaTranResultWrite = elsaRa.Mobile.Core.MobileWorkingService.ElsaRaTranResultWrite;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;

namespace elsaRa.Mobile.Core.Helpers.AppBusinessServiceHelpers
{
    /// <summary>
    /// One object serves seven helper interfaces, so every caller that resolves any of them works
    /// with the same session and the same sub-helpers.
    /// </summary>
    public class AllocationsHelper : IAllocationHelper, IAllocationsLoaderHelper, IAllocationsCommitterHelper, IAllocationContainerSearchHelper, IStockItemAvailabilityHelper, IAllocationBuilderHelper, IServiceDueHelper
    {
        /// <summary>
        /// Every transaction, option and local table read goes through this session; the
        /// sub-helpers below are handed the same instance.
        /// </summary>
        readonly Session session;
        readonly StockItemAvailabilityHelper stockItemAvailabilityHelper;
        readonly ContractHelperAllocations contractHelper;
        private readonly ServiceDueHelper serviceDueHelper;

        /// <summary>
        /// The sub-helpers are created here once per instance and are not replaced later.
        /// </summary>
        public AllocationsHelper(Session session)
        {
            // A null session fails here, at construction, rather than at the first load or commit.
            this.session = session ?? throw new NullReferenceException(nameof(session));
            this.stockItemAvailabilityHelper = new StockItemAvailabilityHelper(session);
            this.serviceDueHelper = new ServiceDueHelper(session);
            // The filter-by mode is read once here and fixed into the contract helper, while the
            // load methods read it again from the options on each call.
            this.contractHelper = new ContractHelperAllocations(session, this.session.MobileSystemOptions.GetFilterByModeAllocation(session));
        }

        #region IAllocationsLoaderHelper

        /// <summary>
        /// Session.Online picks the source. The push-message record id is used only on the online
        /// path, and only by the Xpress product branch there.
        /// </summary>
        public List<CommonData.Models.ContractPrepListItem> LoadAllocationItems(string contNo, string childContracts, bool packingMode, string pushMessageItemRecId = "")
        {
            List<CommonData.Models.ContractPrepListItem> ret;

            if (this.session.Online)
            {
                ret = this.LoadAllocationItemsOnline(contNo, childContracts, packingMode, pushMessageItemRecId);
            }
            else
            {
                ret = this.LoadAllocationItemsOffline(contNo, childContracts, packingMode);
            }

            return ret;
        }

        /// <summary>
        /// Sends one Allocations transaction with the contract, child contracts, language, filter
        /// settings and depot. Each returned ContractItems row becomes one group. On failure an
        /// empty list is returned, not an exception.
        /// </summary>
        List<CommonData.Models.ContractPrepListItem> LoadAllocationItemsOnline(string contNo, string childContracts, bool packingMode, string pushMessageRecId)
        {
            var allocList = new List<CommonData.Models.ContractPrepListItem>();
            var transaction = new Transaction(CommonData.Enums.TransactionType.Allocations);

            transaction.Parameters.Add(CommonData.Enums.ParameterType.ContNo, contNo);
            // An empty language id is sent when multi-language descriptions are off.
            transaction.Parameters.Add(CommonData.Enums.ParameterType.LanguageId, this.session.SystemOptions.UseMultiLanguageItemDescriptions ? this.session.Userlicence.LanguageId : string.Empty);
            // Items with a zero picked quantity are excluded here; GetFilterQuantitiesOnline sends
            // true so that its counts cover them.
            transaction.Parameters.Add(CommonData.Enums.ParameterType.IncludeItemsWithZeroQtyPicked, false);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByParentCode, this.session.MobileSystemOptions.FilterByParentCode);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByModeAllocation, this.session.MobileSystemOptions.GetFilterByModeAllocation(this.session));
            transaction.Parameters.Add(CommonData.Enums.ParameterType.ChildContracts, childContracts);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.PackingMode, packingMode);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterText, this.contractHelper.GetFilterSearchText(MenuSource.None));
            transaction.Parameters.Add(CommonData.Enums.ParameterType.Depot, this.session.Depot);
            // The two product types take different extra parameters. Xpress sends x-hire
            // visibility and the push-message record id, and every other product sends the
            // pending-quote setting.
            if (this.session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.ElsaRaXpress)
            {
                transaction.Parameters.Add(CommonData.Enums.ParameterType.ShowXHireItems, this.session.MobileSystemOptions.ShowXHireItems);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.PushMessageItemRecId, pushMessageRecId ?? string.Empty);
            }
            else
            {
                transaction.Parameters.Add(CommonData.Enums.ParameterType.GetPendingQuantities, this.session.SystemOptions.TreatPendingQuotesAsActualBookings);
            }
            // This must run after the parameters above are added, because it adds the item filter
            // parameter to the same transaction.
            this.contractHelper.SetItemFilterParameter(transaction);
            var result = this.session.ExecuteTransaction(transaction);

            if (result.Success)
            {
                foreach (DataRow row in result.Data.Tables[Mobile.Common.Constants.TableNames.ContractItems].Rows)
                {
                    var detailItem = ContractPrepListItemFactory.BuildNewGroup(row, this.session, packingMode);
                    // For ElsaRa, rows are reordered so each kit follows its parent. For other
                    // products, server order is kept.
                    if (session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.ElsaRa)
                    {
                        // we need to enter kits after their parents
                        var parent = allocList.Where((x) => x.InspRecId == detailItem.Parent).FirstOrDefault();

                        // A child whose parent is not yet in the list is appended in server order.
                        // If its parent comes later, the child is not moved.
                        if (parent == null)
                        {
                            allocList.Add(detailItem);
                        }
                        else
                        {
                            // Inserting at parent index + 1 puts later siblings ahead of earlier
                            // ones. If parent P has children A then B, the list becomes P, B, A.
                            int idx = allocList.IndexOf(parent);
                            allocList.Insert(idx + 1, detailItem);
                        }
                    }
                    else
                    {
                        allocList.Add(detailItem);
                    }
                }
            }

            return allocList;
        }

        /// <summary>
        /// Builds the list from the local ContractItem table. childContracts is split on single
        /// spaces, so it must not be null. Contracts in it are matched exactly by ContNo, and an
        /// empty entry matches only a blank ContNo.
        /// </summary>
        List<CommonData.Models.ContractPrepListItem> LoadAllocationItemsOffline(string contNo, string childContracts, bool packingMode)
        {
            var list = new List<CommonData.Models.ContractPrepListItem>();
            IEnumerable<ContractItem> contItems = this.session.DBData.GetTable<ContractItem>(); //all container allocations for a given contract
            var itemHelper = ItemHelper.GetProductSpecificInstance(this.session);
            List<string> filter;

            List<string> contracts = new List<string>() { contNo };
            contracts.AddRange(childContracts.Split(' '));
            contItems = contItems.Where((x) => contracts.Contains(x.ContNo));

            IEnumerable<ContractItem> containers;
            // For corporate use with pending quotes treated as bookings, the inner join with
            // Contract keeps Active items plus QuoteCancelled items on Quote or OpenQuote
            // contracts. Items with no matching local contract are dropped by the join.
            if (this.session.IsCorporate && this.session.SystemOptions.TreatPendingQuotesAsActualBookings)
            {
                var contractList = this.session.DBData.LoadAll<Contract>();
                containers = contItems.Join(contractList, a => a.ContNo, b => b.ContNo, (contItem, contract) => new { contItem, contract.QStatus })
                    .Where(c => (IsCancelledPendingQuote(c.QStatus, c.contItem.Status) || c.contItem.Status == ContractItem.StatusEnum.Active)).Select(c => c.contItem);
            }
            else
            {
                containers = contItems.Where((x) => x.Status == ContractItem.StatusEnum.Active);
            }

            // Items with KitFlag set are never listed as rows of their own on this path.
            containers = containers.Where((x) => !x.KitFlag);

            // Office mode always keeps plant and haulage. It keeps equipment and transferred
            // items, plus x-hire items when ShowXHireItems is on, only while something is left to
            // pick: Qty 5 with QtyPicked 3 stays, and QtyPicked 5 drops out.
            if (this.session.IsOffice)
            {
                if (this.session.MobileSystemOptions.ShowXHireItems)
                {
                    containers = containers.Where((x) =>
                        (x.Type == ContractItem.TypeEnum.Plant || x.Type == ContractItem.TypeEnum.Haulage ||
                        ((x.Type == ContractItem.TypeEnum.Equipment || x.Type == ContractItem.TypeEnum.Transferred || x.Type == ContractItem.TypeEnum.XHire)
                        && x.Qty > x.QtyPicked)));
                }
                else
                {
                    containers = containers.Where((x) =>
                        (x.Type == ContractItem.TypeEnum.Plant || x.Type == ContractItem.TypeEnum.Haulage ||
                        ((x.Type == ContractItem.TypeEnum.Equipment || x.Type == ContractItem.TypeEnum.Transferred)
                        && x.Qty > x.QtyPicked)));
                }
            }
            else
            {
                // Outside office mode, packingMode switches the list between plant and haulage
                // only, and outstanding equipment and transferred items only.
                if (!packingMode)
                {
                    containers = containers.Where((x) => x.Type == ContractItem.TypeEnum.Plant || x.Type == ContractItem.TypeEnum.Haulage);
                }
                else
                {
                    containers = containers.Where((x) => (x.Type == ContractItem.TypeEnum.Equipment || x.Type == ContractItem.TypeEnum.Transferred)
                        && x.Qty > x.QtyPicked);
                }
            }

            // ToList runs the deferred query once. Sorting by contract, then parent id, then item
            // number groups children of the same parent together before the parent lookup below.
            foreach (var contItem in containers.ToList().OrderBy((x) => x.ContNo).ThenBy((x) => x.InspPARITEM).ThenBy((x) => x.ItemNo))
            {
                CommonData.Models.ContractPrepListItem parent = list.Where((x) => x.InspRecId == contItem.InspPARITEM).FirstOrDefault();

                StockItem stockItem = null;
                // Equipment and transferred items need their stock item from the product-specific
                // table, and a missing one stops the whole load with an exception. Other types get
                // a null stock item.
                if (contItem.Type == ContractItem.TypeEnum.Equipment || contItem.Type == ContractItem.TypeEnum.Transferred)
                {
                    stockItem = itemHelper.GetProductSpecifcTableQuery().Where(a => a.ItemNo == contItem.ItemNo).FirstOrDefault()
                        ?? throw new NullReferenceException("Stock item not downloaded for contItem " + contItem.ItemNo);
                }

                if (parent == null)
                {
                    list.Add(ContractPrepListItemFactory.BuildNewGroup(session, contItem, stockItem, false, packingMode));
                }
                else
                {
                    // we need to enter containers after their parents
                    int idx = list.IndexOf(parent);
                    list.Insert(idx + 1, ContractPrepListItemFactory.BuildNewGroup(session, contItem, stockItem, false, packingMode));
                }
            }

            // When filtering by parent code, each child group takes the analysis code of its
            // topmost ancestor, so a kit is filtered under the same code as the item that heads
            // it.
            if (this.session.MobileSystemOptions.FilterByParentCode)
            {
                foreach (var group in list)
                {
                    if (!(group.Parent is null)) //if has a parent kit allocation
                    {
                        group.FilterCode = GetParentFilterCode(group.InspRecId, group.FilterCode);
                    }
                }
            }

            // Mode 0 filters by selected analysis groups and any other value by selected contract
            // item groups.
            if (this.session.MobileSystemOptions.GetFilterByModeAllocation(this.session) == 0) //0 = AnalysisCode, 1 = Category
            {
                filter = this.session.DBData.GetTable<AnalysisGroup>().Where(x => x.Selected).Select(x => x.Code).ToList();
            }
            else
            {
                filter = this.session.DBData.GetTable<ContractItemGroup>().Where(x => x.Selected).Select(x => x.Code).ToList();
            }

            // With nothing selected, no filtering happens and every group is kept.
            if (filter.Any())
            {
                list.RemoveAll((x) => !filter.Contains(x.FilterCode));
            }

            // Puts back parents that the filter removed or that were never listed, so that
            // children are not shown without their parent. The index advances only when nothing
            // was inserted. A newly inserted parent is then checked at the same index, which pulls
            // in grandparents one level at a time.
            for (int i = 0; i < list.Count;)
            {
                bool added = false;
                var group = list[i];

                if (!(group.Parent is null) && !list.Exists((x) => x.InspRecId == group.Parent))
                {
                    // The parent is looked up across the whole ContractItem table, with no status,
                    // type or contract filter, so a parent excluded earlier can return here.
                    var contItem = this.session.DBData.GetTable<ContractItem>().FirstOrDefault(x => x.InspRECID == group.Parent);
                    // When no row is found, or the row has a blank record id, nothing is inserted
                    // and the child stays without its parent.
                    if (!(contItem is null) && !string.IsNullOrWhiteSpace(contItem.InspRECID))
                    {
                        StockItem stockItem = null;
                        if (contItem.Type == ContractItem.TypeEnum.Equipment || contItem.Type == ContractItem.TypeEnum.Transferred)
                        {
                            stockItem = itemHelper.GetProductSpecifcTableQuery().Where(a => a.ItemNo == contItem.ItemNo).FirstOrDefault()
                                ?? throw new NullReferenceException("Stock item not downloaded for contItem " + contItem.ItemNo);
                        }

                        // The parent goes at position i, in front of its child, and is built with
                        // the flag set to true, unlike the groups built in the main loop above.
                        list.Insert(i, ContractPrepListItemFactory.BuildNewGroup(session, contItem, stockItem, true, packingMode));
                        added = true;
                    }
                }

                if (!added)
                {
                    i++;
                }
            }

            return list;
        }

        /// <summary>
        /// Walks up the InspPARITEM chain and returns the analysis code of the last record found.
        /// For C under B under A, the call with C's id returns A's AnlCode. An empty or unknown id
        /// ends the walk and returns the code passed in.
        /// </summary>
        string GetParentFilterCode(string parentId, string filterCode)
        {
            var contItem = string.IsNullOrEmpty(parentId) ? null : this.session.DBData.GetTable<ContractItem>().Where(x => x.InspRECID == parentId).FirstOrDefault();

            if (!(contItem is null))
            {
                return GetParentFilterCode(contItem.InspPARITEM, contItem.AnlCode);
            }

            return filterCode;
        }
        #endregion

        #region IAllocationsCommitterHelper

        /// <summary>
        /// Sends the transaction as a write call and returns only its success flag and details.
        /// Nothing is saved locally here.
        /// </summary>
        public TransactionResult RunAllocationTransactionSuccess(Transaction tran)
        {
            var res = this.session.ExecuteTransaction<ElsaRaTranResultWrite>(tran, false, this.session.WebService.DoElsaRaWriteTransaction);

            return new TransactionResult(res.Success, res.Details);
        }
        #endregion

        #region IAllocationContainerSearchHelper

        /// <summary>
        /// Asks the server whether the item exists on the contract. Any row in the first returned
        /// table counts as found.
        /// </summary>
        public bool DoesContainerExist(string contNo, string itemNo)
        {
            var command = new Transaction(CommonData.Enums.TransactionType.ContainerSearch);

            command.Parameters.Add(CommonData.Enums.ParameterType.ContNo, contNo);
            command.Parameters.Add(CommonData.Enums.ParameterType.ItemNo, itemNo);

            var result = this.session.ExecuteTransaction(command);
            return result.Data.Tables[0].Rows.Count > 0;
        }

        #endregion

        #region IAddItemHelper

        /// <summary>
        /// The "0" passed through is fixed for every added item that comes through this method.
        /// </summary>
        public void CommitAddItem(Contract contract, AppBusinessServices.Allocations.AddItem.AddedItem item, string bay)
        {
            this.contractHelper.CommitAddItem(contract, item, bay, "0");
        }

        #endregion

        /// <summary>
        /// Builds the same Allocations transaction as the online load, but without the Depot
        /// parameter, and does not check Session.Online before calling the server. Rows are grouped
        /// and placed after their parents in the same way.
        /// </summary>
        public List<CommonData.Models.ContractPrepListItem> GetNewAllocationsFromWebService(string contNo, string childContracts, bool packingMode, string pushMessageRecId)
        {
            var allocList = new List<CommonData.Models.ContractPrepListItem>();
            var transaction = new Transaction(CommonData.Enums.TransactionType.Allocations);

            transaction.Parameters.Add(CommonData.Enums.ParameterType.ContNo, contNo);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.LanguageId, this.session.SystemOptions.UseMultiLanguageItemDescriptions ? this.session.Userlicence.LanguageId : string.Empty);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.IncludeItemsWithZeroQtyPicked, false);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByParentCode, this.session.MobileSystemOptions.FilterByParentCode);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByModeAllocation, this.session.MobileSystemOptions.GetFilterByModeAllocation(this.session));
            transaction.Parameters.Add(CommonData.Enums.ParameterType.ChildContracts, childContracts);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.PackingMode, packingMode);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterText, this.contractHelper.GetFilterSearchText(MenuSource.None));
            if (this.session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.ElsaRaXpress)
            {
                transaction.Parameters.Add(CommonData.Enums.ParameterType.ShowXHireItems, this.session.MobileSystemOptions.ShowXHireItems);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.PushMessageItemRecId, pushMessageRecId ?? string.Empty);
            }
            else
            {
                transaction.Parameters.Add(CommonData.Enums.ParameterType.GetPendingQuantities, this.session.SystemOptions.TreatPendingQuotesAsActualBookings);
            }
            this.contractHelper.SetItemFilterParameter(transaction);
            var result = this.session.ExecuteTransaction(transaction);

            if (result.Success)
            {
                foreach (DataRow row in result.Data.Tables[Mobile.Common.Constants.TableNames.ContractItems].Rows)
                {
                    var detailItem = ContractPrepListItemFactory.BuildNewGroup(row, this.session, packingMode);
                    if (session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.ElsaRa)
                    {
                        // we need to enter kits after their parents
                        var parent = allocList.Where((x) => x.InspRecId == detailItem.Parent).FirstOrDefault();

                        if (parent == null)
                        {
                            allocList.Add(detailItem);
                        }
                        else
                        {
                            int idx = allocList.IndexOf(parent);
                            allocList.Insert(idx + 1, detailItem);
                        }
                    }
                    else
                    {
                        allocList.Add(detailItem);
                    }
                }
            }

            return allocList;
        }


        /// <summary>
        /// Requests per-filter-code quantities for the filter screen. Zero-picked items are
        /// included, and the text filter and every filter field are blank, so the counts do not
        /// depend on the filters currently applied. SetItemFilterParameter is not called here.
        /// </summary>
        public void GetFilterQuantitiesOnline(ShowFilterEventArgs args, string contNo, string childContracts, bool packingMode, string pushMessageRecId)
        {
            var transaction = new Transaction(CommonData.Enums.TransactionType.Allocations);

            transaction.Parameters.Add(CommonData.Enums.ParameterType.ContNo, contNo);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.LanguageId, this.session.SystemOptions.UseMultiLanguageItemDescriptions ? this.session.Userlicence.LanguageId : string.Empty);

            transaction.Parameters.Add(CommonData.Enums.ParameterType.IncludeItemsWithZeroQtyPicked, true);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByEndDatetime, string.Empty);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByStartDatetime, string.Empty);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByAnalysisCode, string.Empty);

            // The extra blank filter fields are sent only for ElsaRa.
            if (session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.ElsaRa)
            {
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByDesc2, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByDesc3, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByStatus, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByType, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByItemNo, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterBySector, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByWOBranch, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByWOType, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByServiceStatus, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByUserField1, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByUserField2, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByUserField3, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByUserField4, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByUserField5, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByUserField6, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByUserField7, string.Empty);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByUserField8, string.Empty);
            }
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByParentCode, this.session.MobileSystemOptions.FilterByParentCode);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterByModeAllocation, this.session.MobileSystemOptions.GetFilterByModeAllocation(this.session));
            transaction.Parameters.Add(CommonData.Enums.ParameterType.ChildContracts, childContracts);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.PackingMode, packingMode);
            transaction.Parameters.Add(CommonData.Enums.ParameterType.FilterText, string.Empty);
            if (this.session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.ElsaRaXpress)
            {
                transaction.Parameters.Add(CommonData.Enums.ParameterType.ShowXHireItems, this.session.MobileSystemOptions.ShowXHireItems);
                transaction.Parameters.Add(CommonData.Enums.ParameterType.PushMessageItemRecId, pushMessageRecId ?? string.Empty);
            }
            else
            {
                transaction.Parameters.Add(CommonData.Enums.ParameterType.GetPendingQuantities, this.session.SystemOptions.TreatPendingQuotesAsActualBookings);
            }
            var result = this.session.ExecuteTransaction(transaction);

            // Each row's FilterCode and Qty go into the event args, and ShowCounts is set only
            // after a successful result. On failure the args are left as they were passed in.
            if (result.Success)
            {
                var countedItems = new List<ShowFilterEventArgs.CountItem>();
                foreach (DataRow row in result.Data.Tables[0].Rows)
                {
                    var code = row["FilterCode"].ToString();
                    var countVal = row["Qty"].ConvertToDouble();
                    countedItems.Add(new ShowFilterEventArgs.CountItem(code, countVal));
                }
                args.CountedItems = countedItems;
                args.ShowCounts = true;
            }
        }

        /// <summary>
        /// Offline, or when the search fails, an empty dictionary is returned and the controller's
        /// list is not touched.
        /// </summary>
        public Dictionary<int, string> GetAvailableItems(string itemNo, IHasAvailableItems controller)
        {
            var items = new Dictionary<int, string>();

            if (this.session.Online)
            {
                var tran = new Transaction(CommonData.Enums.TransactionType.SearchItemsForSwapContainers);
                tran.Parameters.Add(CommonData.Enums.ParameterType.ItemNo, itemNo);
                tran.Parameters.Add(CommonData.Enums.ParameterType.Depot, this.session.Depot);
                tran.Parameters.Add(CommonData.Enums.ParameterType.UseDescriptionWithLanguageCode, this.session.SystemOptions.UseMultiLanguageItemDescriptions);
                tran.Parameters.Add(CommonData.Enums.ParameterType.LanguageId, this.session.Userlicence.LanguageId);

                var result = this.session.ExecuteTransaction(tran);

                if (result.Success)
                {
                    // The controller's list is replaced only after a successful search. Its
                    // entries line up with the dictionary keys: key 0 is the first row's item
                    // number, key 1 the second, and so on.
                    controller.AvailableItems = new List<string>();
                    var index = 0;
                    foreach (DataRow row in result.Data.Tables[Mobile.Common.Constants.TableNames.StockItem].Rows)
                    {
                        // The display text is the item number and its first description, joined by
                        // " - ".
                        items.Add(index, $"{row["ITEMNO"]} - {row["DESC#1"]}");
                        controller.AvailableItems.Add(row["ITEMNO"].ToString());
                        index++;
                    }
                }
            }

            return items;
        }

        public bool RemoveMobilePicker(string contNo)
        {
            // The picker is released only online, for ElsaRa, with live allocations on. In every
            // other case false is returned with no call made.
            if (this.session.Online && this.session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.ElsaRa && this.session.MobileSystemOptions.LiveAllocations)
            {
                // Sends a ReleaseContainer write transaction for the contract.
                var tran = new Transaction(CommonData.Enums.TransactionType.ReleaseContainer);
                tran.Parameters.Add(CommonData.Enums.ParameterType.ContNo, contNo);

                var resultout = this.session.ExecuteTransaction<ElsaRaTranResultWrite>(tran, false, this.session.WebService.DoElsaRaWriteTransaction);
                // The server details are copied onto the transaction before the result is checked,
                // so they are kept even when the release fails.
                tran.Details = resultout.Details;

                // Only a successful release is marked Saved and stored through the session, and
                // only then is true returned.
                if (resultout.Success)
                {
                    tran.Status = Transaction.StatusEnum.Saved;
                    session.SaveTransaction(tran);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// GetItemServicesDue, CheckAvailability, GetContractForAllocation, GetContract and
        /// GetItemServicesDueCorp pass their arguments to the service-due, availability and
        /// contract helpers built in the constructor.
        /// </summary>
        public IEnumerable<StockItemServiceDue> GetItemServicesDue(string itemNo, string contNo)
        {
            return this.serviceDueHelper.GetItemServicesDue(itemNo, contNo);
        }

        public CommonData.Enums.StockItemEnums.ItemAvailability CheckAvailability(string itemNo, double quantity, string orderRecId)
        {
            return this.stockItemAvailabilityHelper.CheckAvailability(itemNo, quantity, orderRecId);
        }

        public CommonData.Enums.StockItemEnums.ItemAvailability CheckAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, bool itemIsHire, bool itemIsAllocated)
        {
            return this.stockItemAvailabilityHelper.CheckAvailability(itemNo, quantity, startDate, endDate, orderRecId, itemIsHire, itemIsAllocated);
        }

        public Contract GetContractForAllocation(string contNo, string childContracts)
        {
            return this.contractHelper.GetContractForAllocation(contNo, childContracts);
        }

        public Contract GetContract(string contNo, bool useOfflineData)
        {
            return this.contractHelper.GetContract(contNo, useOfflineData);
        }

        public CommonData.Enums.StockItemEnums.ItemAvailability CheckAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, bool itemIsHire, bool itemIsAllocated, string allocationContract, bool returnAvailOffline = true)
        {
            return this.stockItemAvailabilityHelper.CheckAvailability(itemNo, quantity, startDate, endDate, orderRecId, itemIsHire, itemIsAllocated, allocationContract, returnAvailOffline);
        }

        public List<ServiceDueSearchResult> GetItemServicesDueCorp(string itemNo, string contNo, bool fromContract, bool fromSale, bool fromDepotTransfer, string groupRecID, CommonData.Enums.ServiceDueEnums.ServiceDueDepotTransferDirection dTDirection)
        {
            return this.serviceDueHelper.GetItemServicesDueCorp(itemNo, contNo, fromContract, fromSale, fromDepotTransfer, groupRecID, dTDirection);
        }

        public CheckStockMobileResult CheckStockAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, bool itemIsHire, bool itemIsAllocated, bool depotOverride, bool fromServiceRepair, bool loading, bool fromWorkshopJob = false, bool wsjAdvancedItemAvailabilityChecking = false, WorksOrder.TypeEnum worksOrderType = WorksOrder.TypeEnum.ServiceRepair)
        {
            return this.stockItemAvailabilityHelper.CheckStockAvailability(itemNo, quantity, startDate, endDate, orderRecId, itemIsHire, itemIsAllocated, depotOverride, fromServiceRepair, loading, fromWorkshopJob, wsjAdvancedItemAvailabilityChecking, worksOrderType);
        }

        public CheckStockMobileResult CheckStockAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, bool itemIsHire, bool itemIsAllocated, string allocationContract, bool returnAvailOffline = true, bool fromDepotTransfer = false, bool depotTransferAllowSerRep = false, bool depotOverride = false, bool fromServiceRepair = false, bool loading = false, bool fromWorkshopJob = false, bool wsjAdvancedItemAvailabilityChecking = false, WorksOrder.TypeEnum worksOrderType = WorksOrder.TypeEnum.ServiceRepair)
        {
            return this.stockItemAvailabilityHelper.CheckStockAvailability(itemNo, quantity, startDate, endDate, orderRecId, itemIsHire, itemIsAllocated, allocationContract, returnAvailOffline, fromDepotTransfer, depotTransferAllowSerRep, depotOverride, fromServiceRepair, loading);
        }

        /// <summary>
        /// True only for a cancelled line on a contract that is still a quote or an open quote. The
        /// offline load uses this to keep such lines as pending bookings.
        /// </summary>
        internal static bool IsCancelledPendingQuote(Contract.QStatusEnum qStatus, ContractItem.StatusEnum ciStatus) =>
            ciStatus == ContractItem.StatusEnum.QuoteCancelled && (qStatus == Contract.QStatusEnum.Quote || qStatus == Contract.QStatusEnum.OpenQuote);
    }
}

/*
 * Looks up an item from search text and classifies it for allocation to the current group,
 * returning a flag-combined result or, when nothing is found, asking for advanced search. The
 * checks run in a fixed order: composed items, the high-value block, sold or unallocatable,
 * container, disassembled, supplier recalls and then group compatibility, so the first match
 * decides the result. When recalls are found, a warning is raised with a postback whose continue
 * action calls SearchForItemWithoutSupplierRecalls. That method reports its outcome through events
 * rather than a return value and reuses the state and group stored by the last SearchForItem call.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.ContainerSearcher;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Searcher;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using static elsaRa.Mobile.CommonData.Enums.SupplierRecallEnums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using System.Collections.Generic;
using System.Linq;
using StockItemEnums = elsaRa.Mobile.CommonData.Enums.StockItemEnums;
using StockItemTypes = elsaRa.Mobile.CommonData.Enums.StockItemEnums.ItemType;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Searcher
{
    public class AllocationsItemSearcher : AllocationsItemSearcherBase
    {
        #region Fields

        private readonly AllocationsContainerSearcher containerSearcher;
        /// <summary>
        /// Kept with its derived type so the allocation-specific callbacks can be invoked.
        /// </summary>
        private readonly RaiseEventDelegates allocationRaiseEventDelegates;

        #endregion Fields

        #region Constructors & Destructors

        public AllocationsItemSearcher(IAppServices session, RaiseEventDelegates raiseEventDelegates, ItemHelper itemHelper, AllocationsContainerSearcher containerSearcher) : base(session, raiseEventDelegates, itemHelper)
        {
            this.containerSearcher = containerSearcher;
            this.allocationRaiseEventDelegates = raiseEventDelegates;
        }

        #endregion Constructors & Destructors

        #region Methods

        /// <summary>
        /// Stores the state and group in fields, because ActionSupplierRecalls and the later
        /// recall-free search read them after this call returns.
        /// </summary>
        public override ItemSearchResult SearchForItem(string searchText, HireAllocationState controllerState, ContractPrepListItem group, bool overrideConfiguredSearch = false)
        {
            this.state = controllerState ?? throw new System.NullReferenceException(nameof(state));
            this.group = group;

            var item = GetItem(searchText, overrideConfiguredSearch);

            if (item != null)
            {
                // The composed-item result is used only when it carries a stock item; otherwise
                // the remaining checks continue.
                var composeResult = HandleComposedItems(item.ItemNo);
                if (composeResult?.StockItem != null) return composeResult;

                if (HighValueItemChecker.BlockHighValueItem(session, controllerState.ContNo, item.ItemNo))
                    return new ItemSearchResult(SearchResult.ItemIsHighValueItem, item);

                // Sold or unallocatable items still carry ItemFound, combined with
                // ItemIsUnAllocatable.
                if (item.Sold || item.IsItemUnAllocatable())
                    return new ItemSearchResult(SearchResult.ItemFound | SearchResult.ItemIsUnAllocatable, item);

                if (item.IsContainer)
                {
                    return new ItemSearchResult(SearchResult.ItemIsContainer | SearchResult.ItemFound, item);
                }

                if (item is StockItemCorporate itemC)
                {
                    if (itemC.IsDisassembledItem)
                    {
                        return new ItemSearchResult(SearchResult.ItemIsDisassembled, item);
                    }
                    else if (ActionSupplierRecalls(itemC.SupplierRecalls, itemC))
                    {
                        // No item is returned here because the recall warning event has already
                        // taken over handling.
                        return new ItemSearchResult(SearchResult.ItemHasSupplierRecall, null);
                    }
                }

                // Example: a Sales group with a hire item gives HireItemFoundForSalesGroup.
                // Because && binds tighter than ||, a sale item is flagged for a Hire group or for
                // a Composed Combined group.
                if (group != null)
                {
                    if (!item.Unique && group.IsComposedGroup)
                    {
                        return new ItemSearchResult(SearchResult.NonUniqueItemForComposedSubgroup, item);
                    }
                    else if (
                        group.ElsaRaGroupType == ElsaRaGroupType.Sales &&
                        item.MobileItemType == StockItemEnums.MobileItemType.Hire)
                    {
                        return new ItemSearchResult(SearchResult.ItemFound | SearchResult.HireItemFoundForSalesGroup, item);
                    }
                    else if (
                       (group.ElsaRaGroupType == ElsaRaGroupType.Hire || group.ListItemType == ContractPrepListItemType.Composed && group.ElsaRaGroupType == ElsaRaGroupType.Combined) &&
                       item.MobileItemType == StockItemEnums.MobileItemType.Sale)
                    {
                        return new ItemSearchResult(SearchResult.ItemFound | SearchResult.SaleItemFoundForHireGroup, item);
                    }
                }

                return new ItemSearchResult(SearchResult.ItemFound, item);
            }

            // Not found: advanced search is requested with the group's type, or Combined when
            // there is no group.
            if (this.group == null)
            {
                allocationRaiseEventDelegates.RaiseShowAdvancedSearchForItems(searchText, ElsaRaGroupType.Combined);
            }
            else
            {
                allocationRaiseEventDelegates.RaiseShowAdvancedSearchForItems(searchText, this.group.ElsaRaGroupType);
            }

            return new ItemSearchResult(SearchResult.ItemNotFound, null);
        }

        /// <summary>
        /// Skips the composed, high-value, sold, container and recall checks of SearchForItem and
        /// applies only the group rules, raising events instead of returning a result.
        /// </summary>
        public void SearchForItemWithoutSupplierRecalls(string searchText)
        {
            var item = GetItem(searchText, false, false);

            if (item != null)
            {
                if (group != null)
                {
                    if (!item.Unique && group.IsComposedGroup)
                    {
                        allocationRaiseEventDelegates.RaiseNonUniqueItemCannotBeUsedToIdentifyComposedItem(new Search.SearchEventArgs.ItemSearchEventArgs(item));
                        return;
                    }

                    if (
                        group.ElsaRaGroupType == ElsaRaGroupType.Sales &&
                        item.MobileItemType == StockItemEnums.MobileItemType.Hire)
                    {
                        allocationRaiseEventDelegates.RaiseItemCannotBeAllocatedToThisGroup(new Search.SearchEventArgs.ItemSearchEventArgs(item));
                        return;
                    }

                    if ((group.ElsaRaGroupType == ElsaRaGroupType.Hire || group.ListItemType == ContractPrepListItemType.Composed && group.ElsaRaGroupType == ElsaRaGroupType.Combined) &&
                       item.MobileItemType == StockItemEnums.MobileItemType.Sale)
                    {
                        allocationRaiseEventDelegates.RaiseItemCannotBeAllocatedToThisGroup(new Search.SearchEventArgs.ItemSearchEventArgs(item));
                        return;
                    }
                }

                allocationRaiseEventDelegates.RaiseItemSearchCompleted(new Search.SearchEventArgs.ItemSearchEventArgs(item));
                return;
            }

            // Not found: falls back to advanced search in the same way as SearchForItem.
            allocationRaiseEventDelegates.RaiseShowAdvancedSearchForItems(searchText, group?.ElsaRaGroupType ?? ElsaRaGroupType.Combined);
        }

        /// <summary>
        /// Example: a unique non-accessory on a non-quote contract with recalls at levels 1 and 3
        /// drops level 1, finds level 3 and sends a HardStop message. A quote or a non-unique item
        /// always gets Simple.
        /// </summary>
        private bool ActionSupplierRecalls(List<SupplierRecallDTO> supplierRecalls, StockItemCorporate item)
        {
            var allRecalls = item.Type == StockItemTypes.Accessory ? supplierRecalls : supplierRecalls.Where(a => a.Level != 1.0m).ToList();

            if (allRecalls.Count > 0)
            {
                var hardStop = item.Type != StockItemTypes.Accessory &&
                    allRecalls.Any(a => a.Level == 3.0m);

                SupplierRecallMessageType messageType;

                if (state.Contract.IsQuote || !item.Unique)
                    messageType = SupplierRecallMessageType.Simple;
                else
                    messageType = hardStop ? SupplierRecallMessageType.HardStop : SupplierRecallMessageType.Unique;

                var postback = BuildPostback(item, messageType, allRecalls);

                allocationRaiseEventDelegates.RaiseSupplierRecallsFound(new EventArgClasses.SupplierRecallsFoundEventArgs(postback));
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first callback reruns the search by item number without recall checks; the second
        /// executes a BookInService transaction for the item.
        /// </summary>
        private SupplierRecallWarningPostBack BuildPostback(StockItemCorporate item, SupplierRecallMessageType messageType, List<SupplierRecallDTO> supplierRecalls)
        {
            return new SupplierRecallWarningPostBack(
                () => SearchForItemWithoutSupplierRecalls(item.ItemNo),
                () =>
                {
                    var input = ItemHelperCorporate.BuildBookinParameters(item.ItemNo, session);
                    session.ExecuteTransaction(TransactionType.BookInService, input);
                },
                messageType: messageType,
                supplierRecalls: supplierRecalls);
        }

        #endregion Methods
    }
}

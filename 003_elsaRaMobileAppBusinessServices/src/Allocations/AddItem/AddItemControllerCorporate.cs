/*
 * Handles the corporate variant of adding a stock item, adding checks before and after the base
 * add-item flow. SearchForItem looks the scanned number up through ItemHelperCorporate. It rejects
 * high-value and disassembled items, and hands any other item to the base result processing.
 * UpdateStateProperties stores the item's supplier recall data as JSON in the shared State.
 * IsNewItemValid later reads that JSON back to decide whether to raise SupplierRecallsFound. When
 * it raises it, the item is not added directly. Instead, the event carries two callbacks, and
 * either one later appends an AddedItem to AddedItemsList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using StockItem = elsaRa.Mobile.CommonData.Models.StockItem;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.AddItem
{
    /// <summary>
    /// Requires every stock item passed to it to be a StockItemCorporate; a search result of
    /// another type throws in SearchForItem and in UpdateStateProperties.
    /// </summary>
    public class AddItemControllerCorporate : AddItemController
    {
        /// <summary>
        /// Raised from ActionSupplierRecalls with a postback that holds the recall list, the
        /// message type and the two add-item callbacks.
        /// </summary>
        public event EventHandler<SupplierRecallsFoundEventArgs> SupplierRecallsFound;
        /// <summary>
        /// Raised when a found item is flagged as disassembled, so it cannot be added.
        /// </summary>
        public event EventHandler<ItemSearchEventArgs> ItemIsDisassembled;
        /// <summary>
        /// Raised when HighValueItemChecker blocks the item for the current container number.
        /// </summary>
        public event EventHandler<ItemSearchEventArgs> ItemUnAllocatableHighValueItem;

        public AddItemControllerCorporate(IAppServices session, bool sale, string currentContainer, bool isContainer,
            string parentContainer, IContractHelper contractHelper, IStockItemAvailabilityHelper availabilityHelper,
            IOrderHelper orderHelper, Allocations.Interfaces.HelperInterfaces.IServiceDueHelper serviceDueHelper)
            : base(session, sale, currentContainer, isContainer, parentContainer, contractHelper, availabilityHelper,
                orderHelper, serviceDueHelper)
        {
        }

        /// <summary>
        /// Returns true only when an item is found and passes both rejection checks; every other
        /// path raises an event and returns false.
        /// </summary>
        override protected bool SearchForItem(string itemNo, bool overrideSearchConfig = false)
        {
            var searchType = GetAddItemSearchType();

            var ih = new ItemHelperCorporate(session);
            // Searches the session's depot for active items only, matching the number as an item
            // number or an alias. overrideSearchConfig is passed through unchanged.
            var itemCorp = ih.GetItem(itemNo, session.Depot, StockItemEnums.SearchActive.Yes, StockItemEnums.SearchUnique.Any, string.Empty,
                searchType, string.Empty, StockItemIdentifierEnum.ItemNoWithAlias, string.Empty, false, overrideSearchConfig);

            if (itemCorp == null)
            {
                // No match opens the advanced search with the typed number, so the user can pick
                // an item by hand.
                RaiseShowAdvancedSearch(itemNo, false);
                return false;
            }
            
            var item = itemCorp as StockItemCorporate ?? throw new Exception("Stock item not of type StockItemCorporate");

            // Checked before the disassembled flag, so an item that is both high-value and
            // disassembled raises only ItemUnAllocatableHighValueItem.
            if (HighValueItemChecker.BlockHighValueItem(session, State.ContNo, item.ItemNo))
            {
                RaiseItemUnAllocatableHighValueItem(new ItemSearchEventArgs(item));
                // Each rejection pairs its event with a negative beep.
                RaisePlaySound(Constants.SoundType.BeepNegative);
                return false;
            }

            if (item.IsDisassembledItem)
            {
                RaiseItemIsDisassembled(new ItemSearchEventArgs(item));
                RaisePlaySound(Constants.SoundType.BeepNegative);
                return false;
            }

            // Only items that pass the high-value and disassembled checks reach the shared result
            // handling in the base class.
            return ProcessStockItemSearchResult(itemNo, item);
        }

        protected void RaiseItemIsDisassembled(ItemSearchEventArgs eventArgs)
        {
            // With no subscribers the null-conditional call does nothing.
            ItemIsDisassembled?.Invoke(this, eventArgs);
        }

        protected void RaiseItemUnAllocatableHighValueItem(ItemSearchEventArgs eventArgs)
        {
            ItemUnAllocatableHighValueItem?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Runs the base validation first, so recall checks are made only for items that already
        /// pass the base rules.
        /// </summary>
        protected override bool IsNewItemValid(bool overrideShortage, bool overrideServiceDue = false)
        {
            var isvalid = base.IsNewItemValid(overrideShortage, overrideServiceDue);
            if (!isvalid) return false;

            var recallFlag = ActionSupplierRecalls();
            // A true result means a recall prompt was raised, so the add is stopped here and left
            // to the callbacks in the postback.
            if (recallFlag) return false;
            return true;
        }
        protected override void UpdateStateProperties(StockItem item)
        {
            // The type check comes before the base call, so an item of the wrong type throws
            // before any base state is updated.
            var itemCorp = item as StockItemCorporate;
            if (itemCorp == null)
            {
                throw new Exception("item has wrong type");
            }
            base.UpdateStateProperties(item);
            // Null strings become empty so the snapshot always has text values. SupplierRecalls is
            // copied as it is and may still be null.
            var supplierRecallsDetails = new AddItemState.SupplierRecallDetails()
            {
                ItemNo = itemCorp.ItemNo ?? string.Empty,
                IsSaleItem = itemCorp.Type == StockItemEnums.ItemType.Sale,
                GrpCode = itemCorp.GrpCode ?? string.Empty,
                Description = itemCorp.Description ?? string.Empty,
                SubGroupDescription = itemCorp.SubGroupDescription ?? string.Empty,
                Depot = itemCorp.Depot ?? string.Empty,
                SupplierRecalls = itemCorp.SupplierRecalls
            };

            // Kept as a JSON string in State; ActionSupplierRecalls depends on this snapshot, so
            // this method must run before IsNewItemValid.
            State.SupplierRecallsDetailsJson = JsonConvert.SerializeObject(supplierRecallsDetails);
        }
        /// <summary>
        /// Returns true only when it has raised SupplierRecallsFound. It returns false when the
        /// feature is off, the snapshot has no recall list, or filtering leaves no recalls.
        /// </summary>
        private bool ActionSupplierRecalls()
        {
            if (!session.SystemOptions.SupplierRecallFunctionality) return false;

            var supplierRecallsDetails = JsonConvert.DeserializeObject<AddItemState.SupplierRecallDetails>(State.SupplierRecallsDetailsJson);
            var supplierRecalls = supplierRecallsDetails?.SupplierRecalls;
            if (supplierRecalls == null) return false;

            // Sale-side recalls are kept in full when the controller is in sale mode or the item
            // itself is a sale item.
            var includeSaleRecalls = sale || supplierRecallsDetails.IsSaleItem;
            // Otherwise only level 2 and level 3 recalls are kept. For example, a hire item in a
            // non-sale flow with recalls at levels 1, 2 and 3 keeps the level 2 and level 3
            // entries.
            var recalls = includeSaleRecalls
                ? supplierRecallsDetails.SupplierRecalls
                : supplierRecallsDetails.SupplierRecalls.Where(a => a.Level == 2 ||
                                                                    a.Level == 3).ToList();

            if (!recalls.Any()) return false;

            // In the example above this is true because a level 3 recall remains. It is always
            // false when sale recalls are included.
            var hasNonSaleWarningLevel3 = !includeSaleRecalls && recalls.Any(a => a.Level == 3);

            // A quote or a non-unique item always gets Warning. Otherwise a remaining non-sale
            // level 3 recall gives ConfirmationOnlyAddToTransit, and anything else gives
            // Confirmation.
            var messageType = State.IsQuote || !State.ItemUnique
                ? SupplierRecallEnums.SupplierRecallMessageType.Warning
                : hasNonSaleWarningLevel3
                    ? SupplierRecallEnums.SupplierRecallMessageType.ConfirmationOnlyAddToTransit
                    : SupplierRecallEnums.SupplierRecallMessageType.Confirmation;

            // The filtered list is passed, so the prompt shows only the recalls that survived the
            // level filter.
            var postBack = BuildPostback(supplierRecallsDetails, recalls, messageType);

            SupplierRecallsFound?.Invoke(this, new SupplierRecallsFoundEventArgs(postBack));
            return true;
        }

        /// <summary>
        /// The two actions are deferred: neither touches AddedItemsList or saves a transaction
        /// until the receiver of the postback invokes it.
        /// </summary>
        private SupplierRecallWarningPostBack BuildPostback(AddItemState.SupplierRecallDetails supplierRecallsDetails,
            List<SupplierRecallDTO> supplierRecalls, SupplierRecallEnums.SupplierRecallMessageType messageType)
        {
            return new SupplierRecallWarningPostBack(
                            () =>
                            {
                                // Adds the scanned item itself under its own number, description
                                // and depot, with IsSubGroup false.
                                AddItemToList(supplierRecallsDetails.ItemNo, supplierRecallsDetails.Description, supplierRecallsDetails.Depot, false);
                            },
                            () =>
                            {
                                // Adds an entry under the group code and subgroup description,
                                // with IsSubGroup true, instead of the scanned item.
                                AddItemToList(supplierRecallsDetails.GrpCode, supplierRecallsDetails.SubGroupDescription, supplierRecallsDetails.Depot, true);

                                //Process for service booking that the item has been recalled by the supplier.
                                var parameters = ItemHelperCorporate.BuildBookinParameters(supplierRecallsDetails.ItemNo, session);
                                // Also saves a BookInService transaction for the scanned item
                                // number, using parameters built by ItemHelperCorporate.
                                session.SaveTransaction(TransactionType.BookInService, parameters);
                            },
                            messageType, supplierRecalls, string.Empty, string.Empty);
        }

        /// <summary>
        /// Both recall callbacks end here, so entries added this way always take the current State
        /// quantity, parent record and container.
        /// </summary>
        private void AddItemToList(string itemNo, string itemDescription, string depot, bool replaceSubGrp)
        {
            // Convert.ToInt32 rounds State.Quantity to the nearest whole number, with halves going
            // to even: 2.5 becomes 2 and 3.5 becomes 4. OverrideShortage is always set on these
            // entries.
            var aItem = new AddedItem
            {
                ItemNo = itemNo,
                Quantity = Convert.ToInt32(State.Quantity),
                Description = itemDescription,
                OverrideShortage = true,
                ItemDepot = depot,
                StateKey = stateKey,
                Contno = contNo,
                ParentRecId = State.ParentContItemRecId,
                Container = currentContainer,
                IsSubGroup = replaceSubGrp
            };

            // The entry is only appended to the in-memory list here; nothing is committed at this
            // point.
            AddedItemsList.Add(aItem);
        }
    }
}

using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// A contract prep list item, either a grouping (i.e. subr__/kitr__ or sale
    /// where subgroup is not empty, or a sale item where kit is not empty)
    /// or an actual item to a pick.
    /// </summary>
    public class ContractPrepListItem : ModelBase
    {
        /// <summary>
        /// Constructor to make the list of allocations
        /// </summary>
        public ContractPrepListItem()
        {
            // Created here so the quantity sums and AddAllocation never see a null list, since
            // TransactionInputs is ignored by SQLite and is not filled when a row is read back.
            TransactionInputs = new List<ContractPrepTranInput>();
        }

        /// <summary>
        /// The contract number for the list item
        /// </summary>
        [Collation("nocase")]
        public string ContNo { get; set; }
        /// <summary>
        /// Whether the item is hidden in live allocation mode or not
        /// </summary>
        /// <example>An item that is only needed on the pick contract would be hidden</example>
        public ContItemEnums.LiveAllocHideEnum LiveAllocHide { get; set; }

        /// <summary>
        /// The order in which it comes from the server
        /// </summary>
        public int RowOrder { get; set; }
        /// <summary>
        /// The item number for the list item
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }
        /// <summary>
        /// The depot code for the item when picking
        /// </summary>
        [Collation("nocase")]
        public string Depot { get; set; }
        /// <summary>
        /// The product group for the item, used with the hire groups
        /// </summary>
        [Collation("nocase")]
        public string ProdGrp { get; set; }
        /// <summary>
        /// The rec id on SQL for the contract item line
        /// </summary>
        [Collation("nocase")]
        public string InspRecId { get; set; }
        /// <summary>
        /// The stock description from imperium
        /// </summary>
        [Collation("nocase")]
        public string Description { get; set; }
        /// <summary>
        /// The parent id, i.e. ItemToPick would have
        /// a parent of SubGroup with the SubR number for
        /// instance
        /// </summary>
        [Collation("nocase")]
        public string Parent { get; set; }
        /// <summary>
        /// Whether the stock item is unique or not
        /// </summary>
        public bool Unique { get; set; }
        /// <summary>
        /// Whether it has a parent or not, whether a
        /// bundle or kit item
        /// </summary>
        [Ignore]
        public bool IsAccessory => !string.IsNullOrEmpty(Parent);
        /// <summary>
        /// Whether the list item is a container or not
        /// </summary>
        public bool IsContainer { get; set; }
        /// <summary>
        /// The item's list item type, an item to pick, or a grouping of some sort
        /// </summary>
        public ContractPrepListItemType ListItemType { get; set; }
        /// <summary>
        /// The project name this item is on. If not populated then the list
        /// item is on one contract
        /// </summary>
        [Collation("nocase")]
        public string ProjectName { get; set; }
        /// <summary>
        /// The filter code on the stock item from imperium
        /// </summary>
        [Collation("nocase")]
        public string FilterCode { get; set; }
        /// <summary>
        /// The container this item is in, i.e. BOXX__
        /// </summary>
        [Collation("nocase")]
        public string Container { get; set; }
        /// <summary>
        /// The account name if this item is being fulfilled
        /// by a supplier. If not populated then it is from
        /// our depot.
        /// </summary>
        [Collation("nocase")]
        public string XHSupplierName { get; set; }
        /// <summary>
        /// The warehouse location for this item
        /// </summary>
        [Collation("nocase")]
        public string Location { get; set; }
        /// <summary>
        /// Whether the item is metered or not
        /// </summary>
        [Collation("nocase")]
        public bool Metered { get; set; }
        /// <summary>
        /// The current meter reading for a meteredUnique item
        /// </summary>
        [Collation("nocase")]
        public int Meter { get; set; }
        /// <summary>
        /// The new meter reading for a meteredUnique item
        /// </summary>
        [Collation("nocase")]
        public int NewMeter { get; set; }
        /// <summary>
        /// There can be a memo for this list item in some situations
        /// </summary>
        [Collation("nocase")]
        public string Memo { get; set; }
        /// <summary>
        /// Whether the item is a transfer item. As in hire in
        /// from another depot and then we have to pick up this
        /// item at another depot first on the way to our depot.
        /// </summary>
        public bool XHireItem { get; set; }
        /// <summary>
        /// Whether to allow over-shorts even though they have
        /// not been authorised yet
        /// </summary>
        public bool OverrideStockCheck { get; set; }
        /// <summary>
        /// The type of this item when in a hire group
        /// i.e. position 1, 2, or 3 actual groups or
        /// header or footer
        /// </summary>
        public ElsaRaGroupType ElsaRaGroupType { get; set; }
        /// <summary>
        /// Whether this item is in a subgroup
        /// </summary>
        public bool IsSubGroup { get { return this.ElsaRaGroupType != ElsaRaGroupType.NotAGroup; } }
        /// <summary>
        /// Whether this item is in a composed group, i.e.
        /// all three group types
        /// </summary>
        public bool IsComposedGroup { get; set; }
        /// <summary>
        /// Whether this is the first item in a group
        /// </summary>
        public bool FirstInGroup { get; set; }
        /// <summary>
        /// Whether this is the last item in a group
        /// </summary>
        public bool LastInGroup { get; set; }
        /// <summary>
        /// Whether the item has been processed in the 
        /// refresh worker or not
        /// </summary>
        [Ignore]
        public bool ProcessedByRefreshWorker { get; set; }
        /// <summary>
        /// The state key to refresh the item
        /// </summary>
        [Collation("nocase")]
        public string StateKey { get; set; }
        /// <summary>
        /// The transaction inputs for this item to pick.
        /// more than one allocation
        /// </summary>
        [Ignore]
        public List<ContractPrepTranInput> TransactionInputs { get; set; }
        /// <summary>
        /// The total quantity required to process
        /// </summary>
        public double TotalQuantityToProcess { get; set; }
        /// <summary>
        /// The total quantity picked on the server
        /// </summary>
        public double ServerQuantityPicked { get; set; }
        /// <summary>
        /// The quantity processed
        /// </summary>
        [Ignore]
        public double LocalProcessedQuantity => TransactionInputs.Sum(x => x.Quantity);
        /// <summary>
        /// The quantity processed
        /// </summary>
        [Ignore]
        public double QuantityProcessed => LocalProcessedQuantity;
        /// <summary>
        /// The quantity left to process
        /// </summary>
        [Ignore]
        public double QuantityRemaining => TotalQuantityToProcess - QuantityProcessed;
        /// <summary>
        /// Whether all the quantity has been allocated
        /// </summary>
        public bool FullyProcessed => QuantityProcessed == TotalQuantityToProcess;
        /// <summary>
        /// The original qunatity picked on the server
        /// </summary>
        public double OriginalQuantityPicked { get; set; }
        /// <summary>
        /// The bin code for an in stock item
        /// </summary>
        public string BinCode { get; set; }
        /// <summary>
        /// The actual type of the item presumably, for the
        /// item to pick types
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Add an allocation for picking
        /// </summary>
        public ContractPrepTranInput AddAllocation(string itemNo, string description, string depot, double quantity, bool overrideShortage, string container, bool metered = false, int newMeter = 0, string servicesOverridden = "")
        {
            // The new input keeps the default Id unless earlier inputs exist, so the first
            // allocation on an item always has the default Id.
            var tranInput = new ContractPrepTranInput()
            {
                ItemNo = itemNo,
                Desc = description,
                Depot = depot,
                Quantity = quantity,
                OverrideShortage = overrideShortage,
                Container = container,
                Metered = metered,
                Meter = newMeter,
                ServicesOverridden = servicesOverridden
            };

            //set a unique id on the new transaction input
            if (TransactionInputs.Any())
            {
                // Ids follow the current highest Id rather than the count, so removing inputs
                // cannot produce a duplicate. For example, ids 0 and 3 give a new id of 4.
                tranInput.Id = TransactionInputs.Max(x => x.Id) + 1;
            }

            // Adding an input raises LocalProcessedQuantity, QuantityProcessed and
            // QuantityRemaining, and can make FullyProcessed true.
            TransactionInputs.Add(tranInput);

            return tranInput;
        }

        /// <summary>
        /// Set the primary item header for any child contracts
        /// </summary>
        public static void SetProjectHeaders(string childContracts, List<ContractPrepListItem> allocationGroups, IInternalDatabaseWrapper session)
        {
            // Without child contracts no project names are set, and the list is left unchanged.
            if (string.IsNullOrEmpty(childContracts)) return;
            var contNoDescriptionChanged = string.Empty;
            foreach (var group in allocationGroups)
            {
                // The contract is looked up only when ContNo differs from the previous item's, so
                // a run of items on one contract costs one query. Only the first item of each run
                // gets ProjectName set.
                if (group.ContNo != contNoDescriptionChanged)
                {
                    var contract = session.DBData.GetTable<Contract>().FirstOrDefault(x => x.ContNo == group.ContNo);
                    if (contract != null)
                    {
                        // Falls back to the contract number, so every header found on a contract
                        // gets a non-empty name.
                        if (!string.IsNullOrEmpty(contract.ProjectGroupName))
                        {
                            group.ProjectName = contract.ProjectGroupName;
                        }
                        else
                        {
                            group.ProjectName = contract.ContNo;
                        }
                    }
                    // Updated even when no contract was found, so the rest of that run is not
                    // looked up again.
                    contNoDescriptionChanged = group.ContNo;
                }
            }
        }

        /// <summary>
        /// Loop through list items to flag when an item is the first or last hire group
        /// </summary>
        public static void SetItemRelations(List<ContractPrepListItem> allocationGroups)
        {
            // The list must already be in display order, because first and last are judged only
            // against the items directly before and after.
            for (int j = 0; j < allocationGroups.Count; j++)
            {
                var allocationGroup = allocationGroups[j];
                ContractPrepListItem prevItem = null;
                ContractPrepListItem nextItem = null;
                if (j > 0)
                {
                    prevItem = allocationGroups[j - 1];
                }
                if (j < allocationGroups.Count - 1)
                {
                    nextItem = allocationGroups[j + 1];
                }
                // The flags are only ever set to true here and never cleared, so calling this
                // again on reordered items can leave stale flags.
                if (!allocationGroup.IsParentOrSibling(prevItem))
                {
                    allocationGroup.FirstInGroup = true;
                }
                if (!allocationGroup.IsParentOrSibling(nextItem))
                {
                    allocationGroup.LastInGroup = true;
                }
            }
        }

        /// <summary>
        /// Whether the other item is a parent, child or sibling of this object
        /// </summary>
        public bool IsParentOrSibling(ContractPrepListItem otherItem)
        {
            if (otherItem == null) return false;
            // Two top-level items are never related, even though their empty Parent values compare
            // equal.
            if (string.IsNullOrEmpty(Parent) && string.IsNullOrEmpty(otherItem.Parent)) return false;
            // Siblings share a Parent value. Two null values are handled above, but a null against
            // an empty string counts as different.
            if (Parent == otherItem.Parent) return true;
            var isParent = Parent == otherItem.InspRecId;
            var isChild = InspRecId == otherItem.Parent;
            if (isParent || isChild)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set the total qunatities for this group
        /// </summary>
        /// <remarks>
        /// For individual items to pick they will always be equal to the server side figure
        /// because we process every individual item seperately.
        /// When in a sales sub contract on a subcontract, the total quantity to process simply equals 
        /// the remaining quantity to process, because once we have picked 
        /// all the required quantity we don't need to pick any more!
        /// In a sale on a sub contract - same as subcontract
        /// </remarks>
        public void SetQuantities(double serverQty, double serverQtyPicked, string newRecid, bool livealloc = true)
        {
            this.TotalQuantityToProcess = serverQty;
            if (this.ListItemType == ContractPrepListItemType.ItemToPick)
            {
                this.ServerQuantityPicked = serverQtyPicked;
                if (livealloc)
                {
                    // In live allocation the local inputs are brought into line with the server's
                    // picked total, either by collapsing them or by adding the difference as an
                    // already-picked allocation.
                    if (LocalProcessedQuantity > serverQtyPicked)
                    {
                        UpdateAllocations(serverQtyPicked);
                    }
                    else if (LocalProcessedQuantity < ServerQuantityPicked)
                    {
                        // The gap is added as a separate already-picked input with newRecid. For
                        // example, a server total of 5 against 3 local gives a new input of 2.
                        AddOnAnAllocation(ServerQuantityPicked - LocalProcessedQuantity, newRecid, true);
                    }
                }
                else
                {
                    // Outside live allocation, inputs are collapsed only when more has been
                    // processed locally than remains. For example, a total of 10 with 6 processed
                    // gives 6 > 4, so they collapse.
                    if (LocalProcessedQuantity > ((TotalQuantityToProcess - LocalProcessedQuantity)))
                    {
                        UpdateAllocations(serverQtyPicked);

                        if (TransactionInputs.Count > 0)
                        {
                            // The server quantity is cleared after the collapse, so it is not
                            // counted a second time next to the single remaining input.
                            ServerQuantityPicked = 0;
                        }
                    }
                }
            }
            else if (this.ListItemType == ContractPrepListItemType.SubGroup)
            {
                // For a sub group the server quantity is the amount still outstanding, so what has
                // already been processed locally is added back. For example, 4 outstanding plus 2
                // processed gives a total of 6.
                this.TotalQuantityToProcess = serverQty + QuantityProcessed;
            }
        }

        /// <summary>
        /// Set the group type - this is used to display the contract list in the UI
        /// </summary>
        public void SetGroupType(bool isOffice, ContractItem.TypeEnum itemType,
            bool packingMode, bool notFullyPicked, bool kitHeader, bool active, bool allocateToActiveSGTemplates, double itemQtyPicked)
        {
            // Text lines return early, so no later rule can change their type, and XHireItem and
            // OriginalQuantityPicked are never set for them.
            if (itemType == ContractItem.TypeEnum.Text)
            {
                ListItemType = ContractPrepListItemType.Text;
                return;
            }

            // The order of these rules matters, because the check below can still override the
            // type set here to ItemToPick.
            if (itemType == ContractItem.TypeEnum.Subgrp
                || itemType == ContractItem.TypeEnum.SaleSubGrp
                || (itemType == ContractItem.TypeEnum.Sale && IsSubGroup))
            {
                //office or head office
                if (!isOffice && allocateToActiveSGTemplates && active)
                {
                    ListItemType = ContractPrepListItemType.ItemToPick;
                }
                else
                {
                    ListItemType = packingMode ? ContractPrepListItemType.SubGroup : ContractPrepListItemType.ItemToPick;
                }
            }
            else
            {
                // Every other type becomes Item in the office and SubGroup elsewhere, unless the
                // next check overrides it.
                ListItemType = isOffice ? ContractPrepListItemType.Item : ContractPrepListItemType.SubGroup;
            }
            if ((isOffice || packingMode) && (
                itemType == ContractItem.TypeEnum.Item
                || itemType == ContractItem.TypeEnum.Sale && !IsSubGroup && !kitHeader && notFullyPicked))
            {
                ListItemType = ContractPrepListItemType.ItemToPick;
            }

            if (isOffice && itemType == ContractItem.TypeEnum.XHire)
            {
                this.XHireItem = true;
            }

            // The picked quantity is recorded only for office items to pick, and only after the
            // final type has been settled above.
            if (isOffice && ListItemType == ContractPrepListItemType.ItemToPick)
            {
                OriginalQuantityPicked = itemQtyPicked;
            }
        }

        /// <summary>
        /// Determine if this group needs to be displayed in the main contract view
        /// </summary>
        public bool IsDisplayGroup(List<ContractPrepListItem> allocationGroups)
        {
            var showGroup = false;
            // Unprocessed sub groups and items to pick are always shown, and so is text. For
            // anything else, the decision is made by its children.
            if ((this.ListItemType == ContractPrepListItemType.SubGroup
                || this.ListItemType == ContractPrepListItemType.ItemToPick) && !this.FullyProcessed
                || this.ListItemType == ContractPrepListItemType.Text)
            {
                showGroup = true;
            }
            //loop through all the other sub groups to see if this one needs to be displayed
            if (!showGroup)
            {
                // The check recurses down through the children. An item that is its own parent, or
                // a parent loop, would recurse without end.
                var childItems = allocationGroups.Where(x => x.Parent == this.InspRecId);
                foreach (var cI in childItems)
                {
                    showGroup = cI.IsDisplayGroup(allocationGroups);
                    if (showGroup)
                    {
                        break;
                    }
                }
            }
            return showGroup;
        }

        /// <summary>
        /// Create a summary list of items, called when in pack contract mode,
        /// to allow the client to pack a whole item at a time, combining all the quantities
        /// from each order for the same item.
        /// </summary>
        /// <param name="groups">The original list of all the individual items to pick</param>
        /// <param name="textManager">Used to get the description for the text items</param>
        /// <returns>A new list, combined with all the summative allocations</returns>
        public static List<ContractPrepListItem> CreateSummaryItems(IEnumerable<ContractPrepListItem> groups, IHireAllocationTextManager textManager)
        {
            // Only sub groups, items to pick and text are summarised. Every other type is dropped
            // from the result.
            var itemsToPick = groups.Where(x => x.ListItemType == ContractPrepListItemType.SubGroup
            || x.ListItemType == ContractPrepListItemType.ItemToPick
            || x.ListItemType == ContractPrepListItemType.Text)
                .Select(a => new SummaryItemRefreshInput(a)).ToList();
            var newItems = new List<ContractPrepListItem>();
            foreach (var group in itemsToPick)
            {
                // Items are merged by ItemNo alone, so all text lines with the same ItemNo end up
                // as a single row.
                var newItem = newItems.FirstOrDefault(x => x.ItemNo == group.ItemNo);
                if (newItem == null)
                {
                    var itemToAdd = new ContractPrepListItem
                    {
                        ItemNo = group.ItemNo,
                        TotalQuantityToProcess = group.TotalQuantityToProcess,
                        ServerQuantityPicked = group.ServerQuantityPicked,
                        ListItemType = group.ListItemType,
                        FirstInGroup = true,
                        LastInGroup = true
                    };
                    if (group.ListItemType == ContractPrepListItemType.Text)
                    {
                        itemToAdd.Description = textManager.GetTextItemDesc();
                        itemToAdd.Memo = string.Empty;
                    }
                    else
                    {
                        itemToAdd.Description = group.Description;
                        itemToAdd.Memo = group.Description;
                    }
                    // The inputs are shared with the original items rather than copied, so a
                    // change made through the summary is also seen on the originals.
                    itemToAdd.TransactionInputs.AddRange(group.TransactionInputs);
                    newItems.Add(itemToAdd);
                }
                else
                {
                    newItem.TotalQuantityToProcess += group.TotalQuantityToProcess;
                    newItem.ServerQuantityPicked += group.ServerQuantityPicked;
                    newItem.TransactionInputs.AddRange(group.TransactionInputs);
                }
            }

            // The summary is sorted by item number, so the original row order and parent links are
            // not kept.
            return newItems.OrderBy(x => x.ItemNo).ToList();
        }

        /// <summary>
        /// Update the picked allocations and remove any live allocations
        /// </summary>
        public void UpdateAllocations(double newQuantity)
        {
            //in case the originals were never updated, fix the problem by putting everything
            //in the first allocation
            if (TransactionInputs.Count <= 0) return;
            // Everything is folded into the first input, and negative quantities are clamped to 0.
            var firstAllocation = TransactionInputs[0];
            firstAllocation.Quantity = Math.Max(0, newQuantity);
            // Every input other than the first is removed, whatever its Recid.
            TransactionInputs.RemoveAll(a => !ReferenceEquals(a, firstAllocation));
        }

        /// <summary>
        /// Add a new live allocation
        /// </summary>
        public void AddOnAnAllocation(double newQuantity, string recid, bool alreadyPicked = false)
        {
            // The new input takes its location and description from this item. Its Id is left at
            // the default, unlike inputs made by AddAllocation.
            TransactionInputs.Add(new ContractPrepTranInput
            {
                Container = this.Container,
                Depot = this.Depot,
                Desc = this.Description,
                GroupKey = this.Key,
                ItemNo = this.ItemNo,
                Quantity = newQuantity,
                OverrideShortage = false,
                Recid = recid,
                AlreadyPicked = alreadyPicked
            });
        }
    }

    /// <summary>
    /// A list item input for the transaction / line to be saved
    /// such as an over-short or a new meter for the item
    /// </summary>
    public class ContractPrepTranInput : ModelBase
    {
        /// <summary>
        /// The item number for the input
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }
        /// <summary>
        /// The description for the allocation
        /// </summary>
        [Collation("nocase")]
        public string Desc { get; set; }
        /// <summary>
        /// The rec id on Imperium for the composite-recid
        /// </summary>
        [Collation("nocase")]
        public string Recid { get; set; }
        /// <summary>
        /// The depot code
        /// </summary>
        [Collation("nocase")]
        public string Depot { get; set; }
        /// <summary>
        /// The quantity for the allocation
        /// </summary>
        public double Quantity { get; set; }
        /// <summary>
        /// Whether to allow an over-short
        /// </summary>
        public bool OverrideShortage { get; set; }
        /// <summary>
        /// The group key the allocation belongs to
        /// </summary>
        [Collation("nocase")]
        public string GroupKey { get; set; }
        /// <summary>
        /// The container where the item will be packed/prepped
        /// </summary>
        public string Container { get; set; }
        /// <summary>
        /// Indicates the 'parent' has a meter and 'children' should overwrite the parent meter with their own value. 
        /// </summary>
        [Collation("nocase")]
        public bool Metered { get; set; }
        /// <summary>
        /// The new meter number for this item when allocated
        /// </summary>
        [Collation("nocase")]
        public int Meter { get; set; }

        /// <summary>
        /// Services overridden on a sublevel
        /// </summary>
        public string ServicesOverridden { get; set; }
        /// <summary>
        /// Whether an allocation is virtual or already-picked
        /// </summary>
        [Collation("nocase")]
        public bool AlreadyPicked { get; set; }
    }
}

/*
 * Auto-allocates a scanned stock item by choosing which contract prep list line should receive it,
 * then hands that line to the derived builder's Allocate. If the search returns a message or no
 * line, a warning is shown and a negative beep is played. Non-unique items may instead open the
 * quantities popup, and metered lines may open the meter screen, both without allocating. After a
 * successful Allocate, the summary items are rebuilt from the shared state field, so a derived
 * Allocate must assign that field before returning true.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Committer;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Builder
{
    public abstract class AllocationBuilderBase
    {
        /// <summary>
        /// These delegates are supplied by the owner and are called directly, with no null checks,
        /// so every delegate that a given path reaches must be assigned.
        /// </summary>
        public class RaiseEventDelegatesBase
        {
            public Action<ShowMessageEventArgsBase.MessageType, string, string> RaiseShowMessage { get; set; }
            public Action<OverrideEventArgs> RaiseOverrideRequested { get; set; }
            public Action<ContractPrepListItem> RaiseItemUpdated { get; set; }
            public Action<ContractPrepListItem> SetSelectedGroup { get; set; }
            public Action<Constants.SoundType> RaisePlaySound { get; set; }
            public Action<StockItem, ContractPrepListItem> RaiseShowNonUniqueQuantitiesScreen { get; set; }
            public Action<StockItem, ContractPrepListItem> RaiseMeteredItemScreen { get; set; }
        }

        protected readonly IAppServices Session;
        protected readonly RaiseEventDelegatesBase raiseEventDelegates;
        protected readonly IHireAllocationTextManager textManager;
        protected readonly CommitterBase allocationItemsCommitter;
        /// <summary>
        /// This field is assigned by the derived Allocate. AutoAllocate reads it only after
        /// Allocate has returned true.
        /// </summary>
        protected HireAllocationState state;
        public abstract bool Allocate(HireAllocationState controllerState, ContractPrepListItem group, StockItem item, double quantity, bool overrideShortage, string bay, bool overrideServiceDue = false, string servicesOverridden = "");

        protected AllocationBuilderBase(
            IAppServices session,
            RaiseEventDelegatesBase raiseEventDelegates,
            IHireAllocationTextManager textManager,
            CommitterBase allocationItemsCommitter)
        {
            Session = session;
            this.raiseEventDelegates = raiseEventDelegates;
            this.textManager = textManager;
            this.allocationItemsCommitter = allocationItemsCommitter;
        }

        /// <summary>
        /// Allocate item
        /// </summary>
        public void AutoAllocate(
            HireAllocationState controllerState,
            StockItem item,
            bool prodGrpSearch,
            string bay)
        {
            // The title takes the form "Description - ItemNo". Every failure on this path both
            // warns the user and plays a negative beep.
            void ShowErrorMessage(string message)
            {
                var title = $"{item.Description  } - {  item.ItemNo}";
                raiseEventDelegates.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, title, message);
                raiseEventDelegates.RaisePlaySound(Constants.SoundType.BeepNegative);
            }

            // Get appropriate group for item
            var message = string.Empty;
            // A non-empty message means the item could not be placed without ambiguity. It is
            // checked first, because the search then returns null.
            var group = FindGroupOrItemToAutoAllocate(controllerState, item, ref message, prodGrpSearch);
            if (message != string.Empty)
            {
                ShowErrorMessage(message);
                return;
            }

            if (group == null)
            {
                // No appropriate group was found
                ShowErrorMessage(string.Format(textManager.GetNoItemsForGroup(), item.GrpCode));
                return;
            }

            // Only non-unique items flagged AllocateAll take the whole remaining quantity. For
            // example, a group with QuantityRemaining 5 is allocated 5, while every other case
            // below allocates 1.
            var allocateAll = item.Unique == false && item.AllocateAll;
            // When the popup option is on, a non-unique item that is not allocate-all goes to the
            // quantities screen to let the user enter an amount, and nothing is allocated here.
            if (!allocateAll && !item.Unique && Session.MobileSystemOptions.NonUniqueQuantitiesPopup)
            {
                raiseEventDelegates.RaiseShowNonUniqueQuantitiesScreen(item, group);
                return;
            }
            // A group was found to allocate the item to
            var quantity = allocateAll ? group.QuantityRemaining : 1;

            // In corporate mode, with mandatory meter readings on, a metered group opens the meter
            // screen instead of allocating directly.
            if (Session.IsCorporate && Session.MobileSystemOptions.MandatoryMeterReadingAllocation && group.Metered)
            {
                raiseEventDelegates.RaiseMeteredItemScreen(item, group);
                return;
            }

            // Shortages are never overridden on the auto path, so a derived Allocate may refuse
            // and return false.
            if (Allocate(controllerState, group, item, quantity, false, bay))
            {
                // The summary is recomputed from state.ListItems, which the derived Allocate has
                // just set.
                state.SummaryItems = ContractPrepListItem.CreateSummaryItems(state.ListItems, textManager);
                raiseEventDelegates.RaiseItemUpdated(group);
            }
            else
            {
                // A refused allocation only beeps. Any message about the refusal is left to
                // Allocate.
                raiseEventDelegates.RaisePlaySound(Constants.SoundType.BeepNegative);
            }
        }


        private ContractPrepListItem FindPickableItemToAutoAllocate(HireAllocationState controllerState, StockItem item) => Session.IsCorporate ? null : controllerState.ListItems.FirstOrDefault(x => x.ItemNo == item.ItemNo && !x.FullyProcessed);

        /// <summary>
        /// Lookup order: an office unique item matches its own unfinished line. Otherwise,
        /// unfinished candidates are filtered by group rules; a single candidate wins, then the
        /// selected group is preferred, then the first candidate, unless accessories must be
        /// identified. Returns null when no candidate exists.
        /// </summary>
        private  ContractPrepListItem FindGroupOrItemToAutoAllocate(HireAllocationState controllerState, StockItem item, ref string message, bool prodGrpSearch)
        {
            // The selected group is persisted as the first SelectedGroup row in the local
            // database. It is matched against list lines by InspRecId.
            var selectedGroupId = Session.DBApp.GetTable<SelectedGroup>().FirstOrDefault();
            ContractPrepListItem selectedGroup = null;
            if (selectedGroupId?.SelectedGroupRecid != null)
                selectedGroup = controllerState.ListItems.Where(a => a.InspRecId == selectedGroupId.SelectedGroupRecid).FirstOrDefault();

            ContractPrepListItem foundItem = null;
            // If unique item, see if it can be allocated on its own
            if (item.Unique && Session.IsOffice)
            {
                foundItem = controllerState.ListItems.Where(x => x.ItemNo == item.ItemNo && !x.FullyProcessed).FirstOrDefault();
                if (foundItem != null)
                    return foundItem;
            }

            // A subgroup line matches by group code, by product group when prodGrpSearch is set,
            // or unconditionally when AllowAnyItemAtAllocation is on. An item line matches by
            // ItemNo in office mode, or by group code in corporate mode with
            // AllocateToActiveSGTemplates.
            bool IsItemProdGroupMatch(ContractPrepListItem x) =>
                x.ListItemType == ContractPrepListItemType.SubGroup && x.ItemNo == item.GrpCode
                || x.ListItemType == ContractPrepListItemType.SubGroup && prodGrpSearch && item.PGroup == x.ProdGrp
                || x.ListItemType == ContractPrepListItemType.SubGroup && Session.MobileSystemOptions.AllowAnyItemAtAllocation
                || x.ListItemType == ContractPrepListItemType.Item && x.ItemNo == item.ItemNo && Session.IsOffice
                || x.ListItemType == ContractPrepListItemType.Item && x.ItemNo == item.GrpCode && Session.IsCorporate && Session.MobileSystemOptions.AllocateToActiveSGTemplates;

            var itemsList = controllerState.ListItems.Where(x => !x.FullyProcessed && IsItemProdGroupMatch(x));

            // Combination items may only go to lines whose ElsaRaGroupType is subGroup, and other
            // items only to lines whose type is not. Office item lines pass either filter.
            var sortedGroupsList = itemsList.Where(
                item.Type == StockItemEnums.ItemType.Combination
                    ? x => x.ElsaRaGroupType == ElsaRaGroupType.subGroup || Session.IsOffice && x.ListItemType == ContractPrepListItemType.Item // in S&H the item will have ElsaRaGroupType == ElsaRaGroupType.Null
                    : x => x.ElsaRaGroupType != ElsaRaGroupType.subGroup || Session.IsOffice && x.ListItemType == ContractPrepListItemType.Item);

            var groupsList = sortedGroupsList.ToList();
            if (groupsList.Any())
            {
                // A lone candidate is returned even if it sits outside the selected group.
                if (groupsList.Count == 1)
                    return groupsList.First();

                // If an item has been selected and added to a group, try to auto allocate to that group
                if (selectedGroup != null)
                    foundItem = groupsList.Where(x => x.Parent == selectedGroup.InspRecId || x.InspRecId == selectedGroup.InspRecId).FirstOrDefault();
                if (foundItem == null)
                {
                    // If candidates sit under more than one parent, the identify-item message is
                    // set and null is returned. For example, parents A and B trigger the message,
                    // while two candidates both under A give the first.
                    if (Session.MobileSystemOptions.IdentifyNonUniqueAccessories)
                    {
                        if (groupsList.Select(x => x.Parent).Distinct().Count() > 1)
                            message = textManager.GetAllocationIdentifyItem();
                        else
                            foundItem = groupsList.First();
                    }
                    else
                        foundItem = groupsList.First();
                }
            }
            return foundItem;
        }
    }
}

using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AllocateItemToGroup;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AllocateItemToGroup
{
    /// <summary>
    /// Screen logic for allocating a stock item out of a group item on a depot transfer.
    /// State.GroupItem and State.DepotTransfer must be set before searching or validating, as both
    /// are read without null checks.
    /// </summary>
    public class AllocateItemToGroupController : IItemSearch
    {
        /// <summary>
        /// Result of validating the item to allocate. The checks run in a fixed order, so only the
        /// first failing rule is reported.
        /// </summary>
        public enum ItemValidation
        {
            Valid,
            QuantityTooHigh,
            ZeroQuantity,
            InsufficientStock,
            InsufficientStockCanOverride,
            ServiceDue,
            ItemAlreadyExists
        }

        protected readonly IAppServices session;
        private readonly IServiceDueHelper serviceDueHelper;
        private readonly DepotTransferAllocationItemSearchHelper searchHelper;

        /// <summary>
        ///     Raised when an asynchronous stock item search completes with the results
        /// </summary>
        public event EventHandler<ItemSearchResultSearchEventArgs> ItemSearchCompleted;

        /// <summary>
        ///     Raised when a free typed search should be shown in order to locate an item, optionally for allocation
        /// </summary>
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        public event EventHandler<AllocationItemServiceDueWarningEventArgs> CountryLevelServiceDueWarning;
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> BookCountryLevelIntoService;
        public event EventHandler<EventArgs> SaveItem;
        public event EventHandler<EventArgs> AbandonItem;

        /// <summary>
        /// Both dependencies are required. State starts empty and is replaced by GetState when
        /// restoring.
        /// </summary>
        public AllocateItemToGroupController(IAppServices activitySession, IServiceDueHelper serviceDueHelper)
        {
            session = activitySession ?? throw new ArgumentNullException("activitySession");
            this.serviceDueHelper = serviceDueHelper ?? throw new ArgumentNullException("serviceDueHelper");

            searchHelper = new DepotTransferAllocationItemSearchHelper(session);

            State = new DepotTransferAllocateItemToGroupState();
        }

        public DepotTransferAllocateItemToGroupState State { get; set; }

        /// <summary>
        /// Deserializes a DepotTransferItem object from json string
        /// </summary>
        /// <param name="groupItem"></param>
        /// <returns>DepotTransferItem</returns>
        public DepotTransferItem DeserializeGroupItem(string groupItem)
        {
            return JsonConvert.DeserializeObject<DepotTransferItem>(groupItem);
        }

        /// <summary>
        /// Deserializes a DepotTransfer object from json string
        /// </summary>
        /// <param name="depotTransfer"></param>
        /// <returns>DepotTransfer</returns>
        public DepotTransfer DeserializeDepotTransfer(string depotTransfer)
        {
            return JsonConvert.DeserializeObject<DepotTransfer>(depotTransfer);
        }
       
        /// <summary>
        /// Called when the user presses Search button, to attempt to look up the item
        /// </summary>
        /// <param name="itemNo"> Search string to look up within the group item.</param>
        /// <param name="overrideConfiguredSearch">
        /// Not used by this controller.
        /// </param>
        /// <returns></returns>
        public bool SearchForItem(string itemNo,
            bool overrideConfiguredSearch = false)
        {
            // The search is limited to the current group item, so State.GroupItem must already be
            // set.
            var items = searchHelper.SearchForAllocationItemWithinGroup(itemNo, State.GroupItem.ItemNo);

            // Set the state according to the result, for the UI to be updated
            bool itemLoaded = items != null;
            if (items != null)
            {
                // A unique item is allocated one at a time, so its quantity starts at 1. A
                // non-unique item starts at 0 and the user must enter a quantity, or validation
                // returns ZeroQuantity.
                var isUnique = items.Unique == 1;

                // Set the form state based on whether the Stock Item is unique or not
                State.ScreenState = isUnique ? DepotTransferAllocateItemToGroupState.FormState.AllocateUnique : DepotTransferAllocateItemToGroupState.FormState.AllocateNonUnique;

                // The new item is linked to its group through TransNo and
                // RecIdOfItemAllocatedFrom. It gets a dummy RecId until it is saved.
                State.ItemToAllocate = new DepotTransferItem
                {
                    Desc = items.Description,
                    ItemNo = items.ItemNo,
                    Quantity = isUnique ? 1 : 0,
                    Type = 0,
                    TransNo = State.GroupItem.TransNo,
                    RecIdOfItemAllocatedFrom = State.GroupItem.RecId,
                    RecId = Support.GetDummyRecId(session.AppSettings.ProductType)
                };

                ItemSearchCompleted?.Invoke(this, new ItemSearchResultSearchEventArgs(items));
            }
            else
            {
                // No match falls through to the free typed search, pre-filtered by the search text
                // and this group's item number.
                RaiseShowAdvancedSearchItem(itemNo);
            }
            return itemLoaded;
        }

        /// <summary>
        /// Method to load the screen state from the database - Restores screen state if application closes unexpectedly
        /// </summary>      
        public void GetState()
        {
            // This replaces State with the stored row. GroupItem, ItemToAllocate and DepotTransfer
            // are marked Ignore and are not stored, so the caller must set GroupItem before
            // calling ReloadDataFromLocalDatabase.
            State = session.DBApp.LoadSingle<DepotTransferAllocateItemToGroupState>();
        }

        /// <summary>
        /// Rebuilds ItemToAllocate from the flat columns saved by SaveState. Desc is saved but not
        /// restored here, so the description is empty after a restore.
        /// </summary>
        public void ReloadDataFromLocalDatabase()
        {
            State.ItemToAllocate = new DepotTransferItem();
            State.ItemToAllocate.ItemNo = State.ItemToAllocateItemNo;
            State.ItemToAllocate.Quantity = State.ItemToAllocateQuantity;
            State.ItemToAllocate.Type = State.ItemToAllocateType;

            State.ItemToAllocate.TransNo = State.GroupItem.TransNo;

            State.ItemToAllocate.RecIdOfItemAllocatedFrom = State.GroupItem.RecId;

            State.ItemToAllocate.RecId = State.ItemToAllocateRecid;
        }

        /// <summary>
        /// Method to save the screen state to the database - Allowing it to be restored if application closes unexpectedly
        /// </summary>        
        public void SaveState()
        {
            // Nothing is written until an item has been found, so a restore before the first
            // search finds no saved row.
            if (State.ItemToAllocate != null)
            {
                State.ItemToAllocateDesc = State.ItemToAllocate.Desc;
                State.ItemToAllocateItemNo = State.ItemToAllocate.ItemNo;
                State.ItemToAllocateQuantity = State.ItemToAllocate.Quantity;
                State.ItemToAllocateType = State.ItemToAllocate.Type;
                State.ItemToAllocateRecid = State.ItemToAllocate.RecId;

                session.DBApp.FlushSingle(State);
            }
        }

        /// <summary>
        /// Method to reset the controller back to its initial state
        /// </summary>
        public void Reset()
        {
            // The saved row is removed so that a later launch does not restore an allocation that
            // has been finished or abandoned.
            session.DBApp.Delete(State);
            State = new DepotTransferAllocateItemToGroupState();
        }
        
        /// <summary>
        /// The override flags let the screen re-run validation after the user accepts a stock or
        /// service warning, skipping only that check.
        /// </summary>
        public ItemValidation ValidateAllocationItem(bool overrideService, bool overrideStockCheck)
        {
            if (State.ItemToAllocate.Quantity <= 0)
            {
                return ItemValidation.ZeroQuantity;
            }

            // Quantity is compared as a double against what is still unallocated on the group. For
            // example, 3 requested against 2.0 left gives QuantityTooHigh.
            if ((double)State.ItemToAllocate.Quantity > State.GroupItem.QuantityLeftToAllocate)
            {
                return ItemValidation.QuantityTooHigh;
            }

            if (!overrideStockCheck)
            {
                // Pending quantities of the same item are added to the request. For example,
                // asking for 2 with 3 already pending checks availability for 5.
                var pendingAllocations = GetThePendingAllocations(); // Get the number of items we posted/or we're about to post to the database and check them against stock
                // Availability is checked from the transfer's departure date to one year ahead.
                // The office session always passes 0 for the service-rep flag.
                var result = new CheckStockHelper(session).CheckAvailability(State.ItemToAllocate.ItemNo, (double)State.ItemToAllocate.Quantity + pendingAllocations, State.DepotTransfer.DepartureDate, DateTime.Now.AddYears(1), State.GroupItem.RecId, 1, (session.IsOffice? 0: State.DepotTransfer.AllowDSServRep ));
                switch (result)
                {
                    case StockItemEnums.ItemAvailability.Available:
                        break;
                    case StockItemEnums.ItemAvailability.OKToOverride:
                        return ItemValidation.InsufficientStockCanOverride;
                    // Any result other than Available or OKToOverride is treated as a hard stock
                    // failure.
                    default:
                        return ItemValidation.InsufficientStock;
                }
            }

            // The service check runs last and raises CountryLevelServiceDueWarning itself. The
            // screen then answers through ProcessServiceDueResults.
            if (!overrideService && AreAnyServicesDue())
            {
                return ItemValidation.ServiceDue;
            }

            return ItemValidation.Valid;
        }

        /// <summary>
        /// Queries the class's cached objects to find the number of items currently being allocated, i.e. in a live depot transfer or have
        /// been added already to the depot transfer
        /// </summary>
        /// <returns>total of items in total </returns>
        public double GetThePendingAllocations()
        {
            var newItemNo = State.ItemToAllocate.ItemNo;
            var totalSubItemsOfNewAllocation = 0.0;

            // if the app is not configured for live allocation, then count the matching new items in all groups of the pending transaction
            if (!session.MobileSystemOptions.LiveDepotTransferAllocation && State.DepotTransfer.DepotTransferGroups != null)
            {
                var itemCountTotals = State.DepotTransfer.DepotTransferGroups.Where(e => e.NewDepotTransferItems != null && e.NewDepotTransferItems.Count > 0).ToList();
                var itemsOfTheSameTypeNewlyAdded = new List<DepotTransferItem>();
                foreach (var newItem in itemCountTotals)
                {
                    itemsOfTheSameTypeNewlyAdded.AddRange(newItem.NewDepotTransferItems.Where(e => e.ItemNo == newItemNo).ToList());
                }

                foreach (var item in itemsOfTheSameTypeNewlyAdded)
                {
                    totalSubItemsOfNewAllocation += (double)item.Quantity;
                }
            }

            // We need to factor in the number of items that we have added to the depot transfer at the depot transfer level
            if (State.DepotTransfer.AddedItems != null)
            {
                foreach (var newItem in State.DepotTransfer.AddedItems.Where(e => e.ItemNo == newItemNo).ToList())
                {
                    totalSubItemsOfNewAllocation += (double)newItem.Quantity;
                }
            }

            return totalSubItemsOfNewAllocation; // return the number
        }

        private void RaiseShowAdvancedSearchItem(string searchText)
        {
            if (ShowAdvancedSearchItem != null)
            {
                var args = new ShowAdvancedStockItemSearchEventArgs();
                args.SearchText = searchText;
                args.SearchFilter = 1;
                args.GroupCode = State.GroupItem.ItemNo;
                args.Type = StockItemType.All; // Show all stock items 
                ShowAdvancedSearchItem(this, args); // Fire the event
            }
        }

        private bool AreAnyServicesDue()
        {
            // The service-due check runs only for a corporate, online session with both options
            // enabled. Otherwise the item is never reported as having a service due.
            var validateServiceDueItems =
                session.IsCorporate && session.MobileSystemOptions.ValidateServiceDueAllocationsCorp && session.SystemOptions.AlternateServiceTypes && session.Online;
            if (!validateServiceDueItems)
            {
                return false;
            }

            var serviceDueSearchResult = serviceDueHelper.GetItemServicesDueCorp(State.ItemToAllocate.ItemNo, State.DepotTransfer.TransNo, false, false, true, string.Empty, ServiceDueEnums.ServiceDueDepotTransferDirection.ToDepot);
            if (serviceDueSearchResult.Any())
            {
                var firstRecord = serviceDueSearchResult.First();
                // A first record with a warning message, or one marked message-only, is not
                // treated as a service due, and no warning is raised.
                if (string.IsNullOrWhiteSpace(firstRecord?.WarningMessage) && !firstRecord.MessageOnly && serviceDueSearchResult.Count > 0)
                {
                    // The results are stored on the item so that ProcessServiceDueResults can read
                    // them later.
                    State.ItemToAllocate.ServiceDueItems = serviceDueSearchResult;
                    CountryLevelServiceDueWarning?.Invoke(this, new AllocationItemServiceDueWarningEventArgs(String.Empty, null, State.ItemToAllocate.ServiceDueItems, State.ItemToAllocate.ItemNo, State.ItemToAllocate.Desc, ServiceDueEnums.ScreenServiceDueFrom.AllocateItemToGroup, null));
                    return true;
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Handles the user's answer to the service-due warning. Cancel keeps the item and records
        /// the overridden services. Checking out with the warehouse books the service, and keeps
        /// the item only when allowServRep is 1. Any other answer abandons the item.
        /// </summary>
        public void ProcessServiceDueResults(ServiceDueEnums.ServiceDueResult result, int allowServRep)
        {
            if (result == ServiceDueEnums.ServiceDueResult.CheckedOutWithWarehouse)
            {
                BookCountryLevelIntoService?.Invoke(this, new AllocationItemServiceDueWarningEventArgs(String.Empty, null, State.ItemToAllocate.ServiceDueItems, State.ItemToAllocate.ItemNo, State.ItemToAllocate.Desc, ServiceDueEnums.ScreenServiceDueFrom.AllocateItemToGroup, null));
            }

            if (result == ServiceDueEnums.ServiceDueResult.CancelCheckout || (result == ServiceDueEnums.ServiceDueResult.CheckedOutWithWarehouse && allowServRep == 1))
            {
                var overriddenNotes = String.Empty;
                if (result == ServiceDueEnums.ServiceDueResult.CancelCheckout)
                {
                    // The notes from every service-due record are joined with no separator.
                    foreach (var servDue in State.ItemToAllocate.ServiceDueItems)
                    {
                        overriddenNotes += servDue.ServicesOverriddenForNote;
                    }

                    State.ItemToAllocate.ServicesOverridden = overriddenNotes;
                }

                SaveItem?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                AbandonItem?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

/*
 * Drives a screen that adds one item to a depot transfer. SearchForItem looks the item up and
 * fills State.ItemToAdd, ValidateItem checks quantity, stock and due services, and
 * ProcessServiceDueResults turns the user's answer to a service-due warning into a save or abandon
 * event. State is the shared object: SaveState copies ItemToAdd into columns and flushes it,
 * GetState loads it back, and ReloadDataFromLocalDatabase must follow GetState to rebuild
 * ItemToAdd from those columns. The controller stores no items itself; it only raises events for
 * the screen to act on.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AllocateItemToGroup;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AddItems
{
    /// <summary>
    /// Business logic for the AddItemScreen
    /// </summary>
    public class AddItemController : IItemSearch
    {
        /// <summary>
        /// Supplies the local database, settings, system options and the office, corporate and
        /// online flags used throughout.
        /// </summary>
        protected readonly IAppServices session;
        private DepotTransferAllocationItemSearchHelper searchHelper;
        /// <summary>
        /// Queried for due services only after AreAnyServicesDue's option checks pass.
        /// </summary>
        private readonly IServiceDueHelper serviceDueHelper;

        public event EventHandler FormStateChanged;

        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        public event EventHandler<ItemSearchResultSearchEventArgs> ItemSearchCompleted;

        public event EventHandler<AllocationItemServiceDueWarningEventArgs> CountryLevelServiceDueWarning;
        /// <summary>
        /// Raised only by ProcessServiceDueResults, when the result is CheckedOutWithWarehouse.
        /// </summary>
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> BookCountryLevelIntoService;

        /// <summary>
        /// SaveItem and AbandonItem are the two exclusive outcomes of ProcessServiceDueResults.
        /// </summary>
        public event EventHandler<EventArgs> SaveItem;

        public event EventHandler<EventArgs> AbandonItem;

        public DepotTransferAddItemState State { get; set; }

        /// <summary>
        /// Both dependencies are required, and a null throws ArgumentNullException. State starts
        /// empty, so ItemToAdd is null until a search or a reload fills it.
        /// </summary>
        public AddItemController(IAppServices activitySession, IServiceDueHelper serviceDueHelper)
        {
            session = activitySession ?? throw new ArgumentNullException("activitySession");
            this.serviceDueHelper = serviceDueHelper ?? throw new ArgumentNullException("serviceDueHelper");

            searchHelper = new DepotTransferAllocationItemSearchHelper(session);
            State = new DepotTransferAddItemState();
        }

        public void GetState()
        {
            // ItemToAdd is marked Ignore in the state class, so it is not loaded here and stays
            // unset until ReloadDataFromLocalDatabase runs.
            State = session.DBApp.LoadSingle<DepotTransferAddItemState>();
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure is returned. A zero quantity is
        /// reported before any stock lookup, and the service check, which can raise a warning, runs
        /// only once stock passes or is overridden. The override flags let the screen validate
        /// again after the user accepts a warning.
        /// </summary>
        public AllocateItemToGroupController.ItemValidation ValidateItem(int allowServRep = 0, bool overrideService = false, bool overrideStockCheck = false)
        {
            if (State.ItemToAdd.Quantity <= 0)
            {
                return AllocateItemToGroupController.ItemValidation.ZeroQuantity;
            }

            if (!overrideStockCheck)
            {
                var checkStockHelper = new CheckStockHelper(session);

                // Checks the full quantity from State.StartDate to one year from now, and office
                // sessions pass 0 in place of allowServRep. For example, quantity 3 in a
                // non-office session with allowServRep 1 checks 3 units and passes 1.
                var result = checkStockHelper.CheckAvailability(State.ItemToAdd.ItemNo, (double)State.ItemToAdd.Quantity, State.StartDate, DateTime.Now.AddYears(1), Support.GetDummyRecId(session.AppSettings.ProductType), 1,(session.IsOffice ? 0 : allowServRep));
                // Only Available continues. OKToOverride lets the screen offer an override, and
                // any other result is returned as a failure.
                switch (result)
                {
                    case StockItemEnums.ItemAvailability.Available: break;
                    case StockItemEnums.ItemAvailability.OKToOverride: return AllocateItemToGroupController.ItemValidation.InsufficientStockCanOverride;
                    default: return AllocateItemToGroupController.ItemValidation.InsufficientStock;
                }
            }

            if (!overrideService && AreAnyServicesDue())
            {
                return AllocateItemToGroupController.ItemValidation.ServiceDue;
            }

            return AllocateItemToGroupController.ItemValidation.Valid;
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Method to reset the controller back to its initial state
        /// </summary>
        public void Reset()
        {
            // The stored row is deleted first, so a later GetState does not bring back the
            // discarded item.
            session.DBApp.Delete(State);
            State = new DepotTransferAddItemState();
        }

        /// <summary>
        /// When the user taps the Search Button on the form
        /// </summary>
        /// <param name="itemNo"></param>
        /// <param name="overrideConfiguredSearch"></param>
        public bool SearchForItem(string itemNo,
            bool overrideConfiguredSearch = false)
        {
            // A found item always starts with a quantity of 1.
            var quantity = 1;

            var items = searchHelper.SearchForAllocationItem(itemNo);

            bool itemLoaded = items != null;
            if (items != null)
            {
                State.ScreenState = DepotTransferAddItemState.FormState.ItemLoaded;

                // The new item is flagged NewItem and takes its RecId from Support.GetDummyRecId
                // for the product type. TransNo is copied from State, so State.TransNo must be set
                // before searching.
                State.ItemToAdd = new DepotTransferItem
                {
                    Desc = items.Description,
                    ItemNo = items.ItemNo,
                    Quantity = quantity,
                    Type = 0,
                    TransNo = State.TransNo,
                    NewItem = true,
                    RecId = Support.GetDummyRecId(session.AppSettings.ProductType)
                };

                ItemSearchCompleted?.Invoke(this, new ItemSearchResultSearchEventArgs(items));
            }
            else
            {
                // Nothing was found, so the typed text goes to the advanced search and the method
                // returns false.
                RaiseShowAdvancedSearchItem(itemNo);
            }

            return itemLoaded;
        }

        /// <summary>
        /// Method to save the screen state to the database - Allowing it to be restored if application closes unexpectedly
        /// </summary>
        public void SaveState()
        {
            // With no item loaded nothing is written, so a screen still in its Search state is not
            // saved.
            if (State.ItemToAdd != null)
            {
                State.ItemDescription = State.ItemToAdd.Desc;
                State.ItemNo = State.ItemToAdd.ItemNo;
                State.ItemQuantity = State.ItemToAdd.Quantity;

                session.DBApp.FlushSingle(State);
            }
        }

        /// <summary>
        /// Rebuilds ItemToAdd from the copied columns after GetState. Type and RecId are not among
        /// those columns and are not set here.
        /// </summary>
        public void ReloadDataFromLocalDatabase()
        {
            State.ItemToAdd = new DepotTransferItem();
            State.ItemToAdd.ItemNo = State.ItemNo;
            State.ItemToAdd.Quantity = State.ItemQuantity;
            State.ItemToAdd.TransNo = State.TransNo;
            State.ItemToAdd.Desc = State.ItemDescription;
            State.ItemToAdd.NewItem = true;
            State.StartDate = State.StartDate;
        }

        private void RaiseShowAdvancedSearchItem(string searchText)
        {
            if (ShowAdvancedSearchItem != null)
            {
                var args = new ShowAdvancedStockItemSearchEventArgs();
                args.SearchText = searchText;
                // SearchFilter 1 and StockItemType.All are fixed for this screen, and nothing is
                // raised when no listener is attached.
                args.SearchFilter = 1;
                args.Type = StockItemType.All; // Show all stock items
                ShowAdvancedSearchItem(this, args); // Fire the event
            }
        }

        /// <summary>
        /// Returns true only when all four option checks pass, the helper returns at least one
        /// record, and the first record has no warning text and is not message-only. In that case
        /// the records are kept on ItemToAdd for ProcessServiceDueResults and the warning event
        /// fires.
        /// </summary>
        private bool AreAnyServicesDue()
        {
            var validateServiceDueItems =
                session.IsCorporate && session.MobileSystemOptions.ValidateServiceDueAllocationsCorp && session.SystemOptions.AlternateServiceTypes && session.Online;
            if (!validateServiceDueItems)
            {
                return false;
            }

            // Looks up services due for the item on this transfer in the ToDepot direction.
            var serviceDueSearchResult = serviceDueHelper.GetItemServicesDueCorp(State.ItemToAdd.ItemNo, State.TransNo, false, false, true, string.Empty, ServiceDueEnums.ServiceDueDepotTransferDirection.ToDepot);
            if (serviceDueSearchResult.Any())
            {
                var firstRecord = serviceDueSearchResult.First();
                if (string.IsNullOrWhiteSpace(firstRecord?.WarningMessage) && !firstRecord.MessageOnly && serviceDueSearchResult.Count > 0)
                {
                    State.ItemToAdd.ServiceDueItems = serviceDueSearchResult;
                    CountryLevelServiceDueWarning?.Invoke(this, new AllocationItemServiceDueWarningEventArgs(String.Empty, null, State.ItemToAdd.ServiceDueItems, State.ItemToAdd.ItemNo, State.ItemToAdd.Desc, ServiceDueEnums.ScreenServiceDueFrom.AllocateItemToGroup, null));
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
        /// Takes the user's answer to the service-due warning. CheckedOutWithWarehouse with
        /// allowServRep 1 raises BookCountryLevelIntoService and then SaveItem, and with
        /// allowServRep 0 it raises the booking event and then AbandonItem. CancelCheckout saves
        /// the item with the overridden notes, and any other result abandons it.
        /// </summary>
        public void ProcessServiceDueResults(ServiceDueEnums.ServiceDueResult result,  int allowServRep)
        {
            if (result == ServiceDueEnums.ServiceDueResult.CheckedOutWithWarehouse)
            {
                BookCountryLevelIntoService?.Invoke(this, new AllocationItemServiceDueWarningEventArgs(String.Empty, null, State.ItemToAdd.ServiceDueItems, State.ItemToAdd.ItemNo, State.ItemToAdd.Desc, ServiceDueEnums.ScreenServiceDueFrom.AllocateItemToGroup, null));
            }

            if (result == ServiceDueEnums.ServiceDueResult.CancelCheckout || (result == ServiceDueEnums.ServiceDueResult.CheckedOutWithWarehouse && allowServRep == 1))
            {
                var overriddenNotes = String.Empty;
                if (result == ServiceDueEnums.ServiceDueResult.CancelCheckout)
                {
                    // Joins each due record's note with no separator, using the ServiceDueItems
                    // stored by AreAnyServicesDue.
                    foreach (var servDue in State.ItemToAdd.ServiceDueItems)
                    {
                        overriddenNotes += servDue.ServicesOverriddenForNote;
                    }

                    State.ItemToAdd.ServicesOverridden = overriddenNotes;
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

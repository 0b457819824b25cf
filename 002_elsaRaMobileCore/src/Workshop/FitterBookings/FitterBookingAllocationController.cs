/*
 * Lets a fitter allocate a stock item or a free-text line to one booking item, moving through the
 * SelectGroup, SelectItem and ItemDetails steps before saving. The constructor resolves the
 * booking item to its job number and parent job item. Initialize then restores the persisted form
 * state and, while it is still Initial, fills the product group list. SelectGroup loads that
 * group's items, SelectItem copies the chosen item into State, and SaveItem runs an optional
 * online stock check before writing a FitterBookingItemFormStateAllocation and resetting the form.
 * Each step raises FormStateChanged so the view redraws, and SaveState persists State between
 * sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Core.Search.TextManagers;
using StockItemEnums = elsaRa.Mobile.CommonData.Enums.StockItemEnums;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;

namespace elsaRa.Mobile.Core.Workshop.FitterBookings
{
    public class FitterBookingAllocationController
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FitterBookingAllocationController"/> class.
        /// </summary>
        /// <param name="session"></param>
        public FitterBookingAllocationController(Session session, bool labour, string bookingItemRecId)
        {
            this.session = session;
            this.labour = labour;
            // LoadItemDetails uses only session, so it can run before itemHelper exists.
            LoadItemDetails(bookingItemRecId);
            // itemHelper is used only by SelectItem, to look up the chosen stock item.
            itemHelper = ItemHelper.GetProductSpecificInstance(this.session);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the stock check answers OverrideRequired; SaveItem(true) skips the check, so
        /// calling it saves the allocation despite the shortage.
        /// </summary>
        public event EventHandler RequestOverride;

        /// <summary>
        /// Carries the insufficient-stock notice from SaveItem.
        /// </summary>
        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        public event EventHandler FormStateChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Set once in the constructor; DoStockCheck uses it to fetch the job and read its status.
        /// </summary>
        public string JobNo { get; private set; }

        /// <summary>
        /// The booking item's job item id, stamped on every allocation that SaveItem writes.
        /// </summary>
        public string ParentItemRecId { get; private set; }

        public FitterBookingAllocationFormState State { get; private set; }

        #endregion

        #region Public methods

        public void Initialize()
        {
            State = session.DBApp.LoadSingle<FitterBookingAllocationFormState>();
            // Groups and items live in their own tables, so they are loaded separately and
            // attached to the single state row.
            State.ProductGroups = session.DBApp.LoadAll<FitterBookingAllocationFormStateProductGroup>();
            State.Items = session.DBApp.LoadAll<FitterBookingAllocationFormStateItem>();

            // Only a fresh state fetches groups; a restored state at a later step keeps the group
            // and item lists saved with it.
            if (State.State == FitterBookingAllocationFormState.StateEnum.Initial)
                LoadProductGroups();
        }

        public void SaveState()
        {
            // Mirrors Initialize: the state row and both lists are flushed separately.
            session.DBApp.FlushSingle(State);
            session.DBApp.Flush(State.ProductGroups);
            session.DBApp.Flush(State.Items);
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        public void Reset()
        {
            // Replaces State in memory only; the new object is not stored until SaveState runs.
            State = new FitterBookingAllocationFormState();

            RaiseFormStateChanged();
        }

        public List<string> GetTypeList()
        {
            var list = new List<string>();

            // The two entry types offered to the view: a stock item or free text.
            list.Add(Strings.Item);
            list.Add(Strings.Text);

            return list;
        }

        public string ValidateSave()
        {
            // Returns the message of the first rule that fails, or string.Empty when all pass;
            // e.g. Quantity "abc" fails here, "0" or "-2" fails the next check, and "1.5" passes.
            if(!double.TryParse(State.Quantity, out double dresult))
                return Strings.QuantityMustBeNumeric;

            var quantity = State.Quantity.ConvertToDouble();

            if(quantity <= 0)
                return Strings.QuantityMustBeAboveZero;

            // A text line uses ItemNo to hold its typed text, so it must not be empty.
            if(State.TextItem && string.IsNullOrEmpty(State.ItemNo))
                return string.Format(Strings.EntityRequired, Strings.Item);

            return string.Empty;
        }

        public void SelectGroup(FitterBookingAllocationFormStateProductGroup group)
        {
            State.ProductGroupCode = group.Code;
            // LoadItems searches by State.ProductGroupCode, so the code must be stored before it
            // runs.
            LoadItems(group.Code);
            State.State = FitterBookingAllocationFormState.StateEnum.SelectItem;

            RaiseFormStateChanged();
        }

        public bool SaveItem(bool overrideShortage)
        {
            var saved = false;
            // Starts as Available so that, when no check is made (override given, offline, text
            // line or job in Restore status), the allocation is saved directly.
            var availability = StockItemEnums.ItemAvailability.Available;

            if (!overrideShortage && DoStockCheck())
            {
                var stockItemAvailabilityHelper = new StockItemAvailabilityHelper(session);//To check availability of the stock quantity of items online.
                availability = stockItemAvailabilityHelper.CheckAvailability(State.ItemNo, State.Quantity.ConvertToDouble(), State.ItemRecId);

                // Unavailable and OverrideRequired both leave availability other than Available,
                // so nothing is saved and false is returned; only the raised event differs.
                if (availability == StockItemEnums.ItemAvailability.Unavailable)
                {
                    RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Information, string.Empty, Strings.InsufficientStock));
                }
                else if (availability == StockItemEnums.ItemAvailability.OverrideRequired)
                    RaiseOverride();
            }

            if (availability == StockItemEnums.ItemAvailability.Available)
            {
                var allocation = new FitterBookingItemFormStateAllocation();
                allocation.ParentItemRecId = ParentItemRecId;
                allocation.Text = State.TextItem;
                allocation.ItemNo = State.ItemNo;
                allocation.ItemDepot = State.Depot;
                if (State.TextItem)
                    allocation.Description = State.ItemNo;
                else
                    allocation.Description = State.ItemDesc;
                allocation.Quantity = State.Quantity.ConvertToDouble();
                allocation.Recharge = State.Recharge;
                // Records on the allocation whether a shortage was accepted.
                allocation.OverrideShortage = overrideShortage;
                allocation.Labour = labour;
                session.DBApp.Save(allocation);
                saved = true;
                // After a save the form starts over, ready for another allocation.
                Reset();
            }

            return saved;
        }

        public void SelectItem(FitterBookingAllocationFormStateItem stateitem)
        {
            if (!stateitem.TextItem)
            {
                // Stock item: the details come from itemHelper, and the quantity defaults to 1.00.
                var item = itemHelper.GetItem(stateitem.ItemNo);

                State.TextItem = false;
                State.ItemNo = item.ItemNo;
                State.Quantity = "1.00";
                State.UniqueItem = item.Unique;
                State.ItemDesc = item.Description;
                State.Depot = item.Depot;
            }
            else
            {
                State.TextItem = true;
                // Text entry: fields are cleared, and ItemNo later holds the typed text.
                State.ItemNo = string.Empty;
                State.Quantity = "1.00";
                State.UniqueItem = false;
                State.ItemDesc = string.Empty;
            }

            State.State = FitterBookingAllocationFormState.StateEnum.ItemDetails;

            RaiseFormStateChanged();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns true only when the session is online, the line is a stock item and the job is
        /// not in Restore status; in every other case SaveItem saves without a stock check.
        /// </summary>
        private bool DoStockCheck()
        {
            var performOnlineCheck = false;
            if (session.Online == true)
            {
                if (!State.TextItem)
                {
                    performOnlineCheck = true;
                    var job = WorkshopLoadHelper.GetProductSpecificInstance(session).GetJob(JobNo, true, false);

                    if (job.Status == WorksOrder.StatusEnum.Restore)
                        performOnlineCheck = false;
                }
            }
            return performOnlineCheck;
        }

        private void RaiseOverride()
        {
            RequestOverride?.Invoke(this, new EventArgs());
        }

        private void RaiseShowMessage(ShowMessageEventArgs args)
        {
            ShowMessage?.Invoke(this, args);
        }

        private void LoadItemDetails(string bookingItemRecId)
        {
            // Looks up the booking item and then its booking; as both FirstOrDefault results are
            // dereferenced directly, an id with no matching rows throws a NullReferenceException
            // here.
            var bookingItem = session.DBData.GetTable<FitterBookingItem>().FirstOrDefault(x => x.BookingItemRecId == bookingItemRecId);
            var booking = session.DBData.GetTable<FitterBooking>().FirstOrDefault(x => x.BookingRecId == bookingItem.BookingRecId);
            JobNo = booking.JobNo;
            ParentItemRecId = bookingItem.JobItemRecId;
        }

        private void LoadProductGroups()
        {
            State.ProductGroups = new List<FitterBookingAllocationFormStateProductGroup>();

            var groupHelper = new ProductGroupHelper(session);
            // The labour flag chooses which groups are listed; each group is wrapped so the list
            // can be stored with the state.
            var groups = groupHelper.GetProductGroups(labour, false);

            foreach (var group in groups)
            {
                State.ProductGroups.Add(new FitterBookingAllocationFormStateProductGroup(group));
            }

            State.State = FitterBookingAllocationFormState.StateEnum.SelectGroup;
        }

        private void LoadItems(string code)
        {
            State.Items = new List<FitterBookingAllocationFormStateItem>();

            // Only non-labour allocations get the synthetic Text entry at the top of the list; it
            // has an empty ItemNo, and SelectItem treats it as free text.
            if (!labour)
            {
                var item = new FitterBookingAllocationFormStateItem();
                item.ItemNo = string.Empty;
                item.Description = Strings.Text;
                item.TextItem = true;
                State.Items.Add(item); 
            }

            // Runs an empty-text search limited to the selected group over both stock item types,
            // and wraps each result as a selectable item.
            var controller = new StockItemSearchController(session, new StockItemSearchTextManager());
            controller.SearchFilter = 1;
            controller.Type = StockItemType.Both;
            controller.ProductGroup = State.ProductGroupCode;
            controller.Search(string.Empty);
            foreach (var result in controller.Results)
            {
                State.Items.Add(new FitterBookingAllocationFormStateItem(result));
            }
        }
        #endregion

        ItemHelper itemHelper;
        Session session;
        /// <summary>
        /// True for labour allocations: it picks labour groups, suppresses the text entry and is
        /// stamped on each saved allocation.
        /// </summary>
        bool labour;
    }
}

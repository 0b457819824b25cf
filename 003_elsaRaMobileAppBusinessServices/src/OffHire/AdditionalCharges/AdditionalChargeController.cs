/*
 * Drives the add-additional-charge screen. An item number is looked up as a stock item and
 * screened for unallocatable types and repeated unique items, then loaded into State with a
 * quantity of one. Adding then checks stock against the contract; if the check passes, a charge
 * line is appended to AddedAdditionalChargeList and State is reset. Every outcome reaches the view
 * only through events: messages, sounds, form-state changes and advanced search. State stays null
 * until Initialize loads it from the app database, so Initialize must run before any search or
 * add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges
{
    public class AdditionalChargeController: ViewModelBase, IMVVMController, IItemSearch
    {
#region Fields

        /// <summary>
        /// Unlike the two helpers, this is not null-checked in the constructor, yet it is used for
        /// the database, the depot, the system options and the item lookup.
        /// </summary>
        public readonly IAppServices session;
        /// <summary>
        /// Copied into the StateKey of each new charge line; nothing in this class assigns it.
        /// </summary>
        protected string stateKey;
        protected string contNo;
        private readonly IContractHelper contractHelper;
        private readonly IStockItemAvailabilityHelper availabilityHelper;
        /// <summary>
        /// Built by GetItemTypes in the constructor; it maps list positions to search-type values,
        /// returned as ints.
        /// </summary>
        protected Dictionary<int, Func<int>> searchTypeEnumAsInt;
        /// <summary>
        /// IsNewItemValid writes this just before CheckStock reads it, so the service-due override
        /// reaches CheckStock through this field rather than as an argument.
        /// </summary>
        private bool serviceDueOverridden;

#endregion

#region Events

        /// <summary>
        /// Occurs when item is unique and found in stock table.
        /// </summary>
        public event EventHandler<EventArgs> UniqueItemFound;

        /// <summary>
        /// Occurs when the form state has changed
        /// </summary>
        public event EventHandler FormStateChanged;

        /// <summary>
        /// Occurs when the Add item button is clicked
        /// </summary>
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        /// <summary>
        /// Carries one of the Message values, and is always raised as a Warning.
        /// </summary>
        public event EventHandler<ShowMessageEnumEventArgs<Message>> ShowMessage;

        /// <summary>
        /// Raised by CheckStock when the service message applies and has not been overridden; that
        /// add is refused.
        /// </summary>
        public event EventHandler<EventArgs> ShowOverrideMessage;

        /// <summary>
        /// Occurs when item is not allocatable.
        /// </summary>
        public event EventHandler<ItemSearchEventArgs> ItemUnAllocatable;

        /// <summary>
        /// Occurs when play sound
        /// </summary>
        public event EventHandler<PlaySoundEventArgs> PlaySound;

#endregion

#region Properties

        /// <summary>
        /// Empty; State is restored by Initialize, not by this method.
        /// </summary>
        public void Initialise()
        {
        }

        /// <summary>
        /// Gets the added additional charges
        /// </summary>
        public List<AddedAdditionalCharge> AddedAdditionalChargeList { get; set; } = new List<AddedAdditionalCharge>();

#endregion

#region Constructor

        public AdditionalChargeController(IAppServices session, IContractHelper contractHelper, IStockItemAvailabilityHelper availabilityHelper)
        {
            this.session = session;
            // Runs before the helper null checks, so a null helper throws ArgumentNullException
            // after the search-type map is built.
            GetItemTypes();
            this.contractHelper = contractHelper ?? throw new ArgumentNullException(nameof(contractHelper));
            this.availabilityHelper = availabilityHelper ?? throw new ArgumentNullException(nameof(availabilityHelper));
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public AdditionalChargeState State { get; set; }

        /// <summary>
        /// Restores the state from the DBApp.
        /// </summary>
        public void Initialize()
        {
            // Replaces State wholesale with the stored record; the searches and adds below
            // dereference State.
            State = session.DBApp.LoadSingle<AdditionalChargeState>();
        }

#endregion

#region Methods

        /// <summary>
        /// Adds the additional charge to list.
        /// </summary>
        public bool AddAdditionalChargeToList(bool overrideShortage, bool overrideServiceDue = false,
            string servicesOverridden = "")
        {
            // When overrideShortage is true, no stock check runs at all and the item is always
            // accepted.
            bool itemValid = IsNewItemValid(overrideShortage, overrideServiceDue);

            if (!itemValid)
            {
                return false;
            }

            // Built entirely from State, so the line reflects the last item loaded by a search
            // plus any later change to State.Quantity; InspRecId and IsUnique keep their defaults
            // here.
            AddedAdditionalCharge addItem = new AddedAdditionalCharge
                                            {
                                                ItemNo = State.ItemNo,
                                                Quantity = State.Quantity,
                                                Description = State.ItemDescription,
                                                OverrideShortage = overrideShortage,
                                                ItemDepot = State.ItemDepot,
                                                ItemGroup = State.ItemGroup,
                                                StateKey = stateKey,
                                                Contno = State.ContNo
                                            };
            
            //add to list
            AddedAdditionalChargeList.Add(addItem);
            // The reset keeps only ContNo, so further charges attach to the same contract while
            // the form returns to FormState.Search, the enum's default.
            ClearAddedItem();
            return true;
        }

        public void CancelAddedItem(AddedAdditionalCharge item)
        {
            // List.Remove drops the first matching entry and does nothing if none matches, but the
            // form-state event is raised either way.
            AddedAdditionalChargeList.Remove(item);
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Raises the form state changed.
        /// </summary>
        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        public string GetAddedItemsJson()
        {
            // An empty list serialises as "[]".
            return JsonConvert.SerializeObject(AddedAdditionalChargeList);
        }

        public virtual bool SearchForItem(string itemNo, bool overrideSearchConfig = false)
        {
            // The search type is always the additional-charges request type, whatever the caller
            // passes.
            StockItemEnums.SearchType searchType = GetAddItemSearchType();
            StockItem item = GetStockItem(itemNo, searchType, overrideSearchConfig);
            return ProcessStockItemSearchResult(itemNo, item);
        }

  
        protected StockItemEnums.SearchType GetAddItemSearchType()
        {
            return StockItemEnums.SearchType.AdditionalChargesControllerRequest;
        }

        /// <summary>
        /// The checks run in order: not found, then unallocatable, then a repeated unique item.
        /// Each failure beeps negatively and returns false before State is touched.
        /// </summary>
        protected bool ProcessStockItemSearchResult(string itemNo, StockItem item)
        {
            //Did we find this item
            if (item == null)
            {
                // The typed text is handed to the advanced search as its starting text, with
                // parentItem false.
                RaiseShowAdvancedSearch(itemNo, false);

                RaisePlaySound(SoundType.BeepNegative);

                return false;
            }

            //check if itemtype is unallocatable. If this is the case show message popup and prevent add extra fuel functionality
            if (item.IsItemUnAllocatable())
            {
                RaiseItemIsUnallocatable(new ItemSearchEventArgs(item));
                RaisePlaySound(SoundType.BeepNegative);
                return false;
            }

            //Is this a duplicate unique item
            if (item.Unique && !IsUniqueItemValid(item))
            {
                // IsUniqueItemValid has already raised the warning, so only the sound is added
                // here.
                RaisePlaySound(SoundType.BeepNegative);
                return false;
            }

            //Now we have an item that is deemed valid.
            //Let the user enter the qty
            UpdateStateProperties(item);

            //if unique, add to morph list
            if (item.Unique && !item.IsContainer)
            {
                // Only unique non-container items raise UniqueItemFound and the positive beep;
                // other valid items are loaded with just FormStateChanged.
                UniqueItemFound?.Invoke(this, EventArgs.Empty);
                RaisePlaySound(SoundType.BeepPositive);
            }

            RaiseFormStateChanged();
            return true;
        }

        private bool IsUniqueItemValid(StockItem item)
        {
            //Check item has not already been added
            if (AddedAdditionalChargeList.Any(a => a.ItemNo == item.ItemNo))
            {
                // Compares ItemNo with ordinal string equality against the lines added in this
                // session.
                RaiseShowMessage(Message.UniqueItemAlreadyAdded);
                return false;
            }

            //check that item hasnt already been added to this contract
            if (session.DBApp.GetTable<AddedAdditionalCharge>().Any(x => x.Contno == State.ContNo && x.ItemNo == item.ItemNo && item.StatusCode != 0))
            {
                // Also refuses when the app database already holds a stored charge for the same
                // contract and item number.
                RaiseShowMessage(Message.UniqueItemAlreadyOnContract);
                return false;
            }

            return true;
        }

        private StockItem GetStockItem(string itemNo, StockItemEnums.SearchType searchType, bool overrideSearchConfig = false)
        {
            // Looks the item up by item number in the session's depot, without filtering on active
            // or unique status; a null result counts as not found.
            return AppBusinessServices.Helpers.StockItemHelpers.ItemHelper.GetProductSpecificInstance(session).GetItem(
                itemNo,
                session.Depot,
                StockItemEnums.SearchActive.AllItems,
                StockItemEnums.SearchUnique.AllItems,
                string.Empty,
                searchType,
                string.Empty,
                StockItemIdentifierEnum.ItemNo,
                string.Empty,
                false,
                overrideSearchConfig,
                false,
                false);
        }

        /// <summary>
        /// Clears the added item.
        /// </summary>
        private void ClearAddedItem()
        {
            // For example, with ContNo "C1" the new State has ContNo "C1", ItemNo null, Quantity 0
            // and State Search.
            string cont = State.ContNo;
            State = new AdditionalChargeState
            {
                ContNo = cont
            };

            RaiseFormStateChanged();
        }

        protected virtual void UpdateStateProperties(StockItem item)
        {
            // Marks the item as loaded and defaults the quantity to 1, which
            // AddAdditionalChargeToList later copies unless changed.
            State.State = AdditionalChargeState.FormState.ItemLoaded;
            State.ItemNo = item.ItemNo;
            State.ItemUnique = item.Unique;
            State.ItemDescription = item.Description;
            State.ItemDepot = item.Depot;
            State.ItemGroup = item.GrpCode;
            State.Quantity = 1;
        }

        protected virtual bool IsNewItemValid(bool overrideShortage, bool overrideServiceDue = false)
        {
            // Stays true when the shortage is overridden, because the stock check is skipped.
            bool useQty = true;

            bool stockWithDiffCntNo = false;

            if (!overrideShortage)
            {
                serviceDueOverridden = overrideServiceDue;
                // The flag passed by ref is set by nothing in CheckStock, and its value is not
                // read afterwards.
                useQty = CheckStock(ref stockWithDiffCntNo);
            }

            return useQty;
        }

        /// <summary>
        /// Raises the show advanced search.
        /// </summary>
        /// <param name="searchText">the search text.</param>
        /// <param name="parentItem"></param>
        protected void RaiseShowAdvancedSearch(string searchText, bool parentItem)
        {
            //raise event to go to show advanced search. go to stockItemsSearch screen
            if (ShowAdvancedSearchItem == null)
            {
                // With no subscriber, a failed search shows nothing beyond the negative beep.
                return;
            }

            StockItemType type = StockItemType.AllItems;
            // The search is always for all item types; FromLoggedInDepot passes the system option
            // that limits allocation to the logged-in depot.
            ShowAdvancedSearchItem(this, new ShowAdvancedStockItemSearchEventArgs
                                             {
                                                 SearchText = searchText,
                                                 Type = type,
                                                 ParentItem = parentItem,
                                                 FromLoggedInDepot = session.MobileSystemOptions.OnlyAllocateToStockFromLoggedInDepot //send prop to search
                                             });
        }

        private bool CheckStock(ref bool containerAlreadyPresent)
        {
            // A new checker is created on every call, so no result carries over between checks.
            var stockChecker = new AdditionalChargeStockChecker(session, availabilityHelper);
            StockItemEnums.ItemAvailability availability;
            // The contract is fetched again by State.ContNo on each check.
            var contract = contractHelper.GetContract(State.ContNo, false);
            // The item, quantity and uniqueness from State are passed together with the current
            // AddedAdditionalChargeList.
            availability = stockChecker.CheckStockContract(State.ItemNo, State.Quantity, State.ItemUnique, contract, string.Empty, AddedAdditionalChargeList, true);

            //do the flags for minstock
            var canUseQty = true;
            // Only three availability results refuse the add; any other value returns true.
            if (availability == StockItemEnums.ItemAvailability.StockUnavailable)
            {
                RaiseShowMessage(Message.InsufficientStock);
                canUseQty = false;
            }
            else if (availability == StockItemEnums.ItemAvailability.ItemAlreadyOnContract)
            {
                RaiseShowMessage(Message.ItemAlreadyOnContract);
                canUseQty = false;
            }
            else if (availability == StockItemEnums.ItemAvailability.ServiceMessageApplies && !serviceDueOverridden)
            {
                // For example, the first add with ServiceMessageApplies raises this and returns
                // false; repeating the add with overrideServiceDue true lets the same result pass.
                ShowOverrideMessage?.Invoke(this, new EventArgs());

                canUseQty = false;
            }

            return canUseQty;
        }

        private void RaiseShowMessage(Message message)
        {
            // Every message from this controller goes out as a Warning; the Message value tells
            // the view which text to show.
            ShowMessage?.Invoke(this,
                new ShowMessageEnumEventArgs<Message>(
                    ShowMessageEventArgsBase.MessageType.Warning, message));
        }

        private void RaiseItemIsUnallocatable(ItemSearchEventArgs eventArgs)
        {
            ItemUnAllocatable?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Raises the play sound.
        /// </summary>
        /// <param name="soundType">Sound type.</param>
        protected void RaisePlaySound(SoundType soundType)
        {
            PlaySound?.Invoke(this, new PlaySoundEventArgs(soundType));
        }

        /// <summary>
        /// Keys 0, 1 and 2 map to the AdditionalCharges, Container and TransferOut search types;
        /// each lambda returns the enum's int value.
        /// </summary>
        private void GetItemTypes()
        {
            //these are all the available item types on the list to search on
            searchTypeEnumAsInt = new Dictionary<int, Func<int>>
                                      {
                                          {0, () => (int) StockItemEnums.SearchType.AdditionalCharges},
                                          {1, () => (int) StockItemEnums.SearchType.Container},
                                          {2, () => (int) StockItemEnums.SearchType.TransferOut}
                                      };
        }

        /// <summary>
        /// The first two values come from CheckStock and the last two from IsUniqueItemValid.
        /// </summary>
        public enum Message
        {
            InsufficientStock,
            ItemAlreadyOnContract,
            UniqueItemAlreadyAdded,
            UniqueItemAlreadyOnContract
        }

        #endregion
    }
}

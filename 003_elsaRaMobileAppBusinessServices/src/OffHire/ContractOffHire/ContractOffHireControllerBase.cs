/*
 * Drives the off-hire of items from a rental contract. A project or single-contract search object
 * fills a shared ContractOffHireState and calls back into LoadItems, which turns the contract's
 * eligible lines into ContractOffHireItem rows. Scans, toggles and quantity edits then move units
 * into OK, damaged, lost or sold counts, and each change is reported to the UI through events. The
 * state is restored by Initialize and written back by SaveState and Reset, so unfinished work
 * survives a restart. When the off-hire is completed, signatures, proof-of-delivery records,
 * photos and additional charges are queued as transactions through the session; subclasses supply
 * live off-hire, accessory, grouping and refresh behaviour.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.ContractFilters;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.AppBusinessServices.OffHire.ContractSearching;
using elsaRa.Mobile.AppBusinessServices.OffHire.GroupedNonUnique;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities;
using OffHireEnums = elsaRa.Mobile.CommonData.Enums.OffHireEnums;
using ContractSearchResult = elsaRa.Mobile.AppBusinessServices.OffHire.ContractSearching.ContractSearchResultEnum.ContractSearchResult;
using elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire
{
    /// <summary>
    /// Subclasses decide how an off-hired item is pushed (RaiseItemOffHired), whether off-hire is
    /// live, how accessories follow their parent, and how the refresh thread and final processing
    /// run; everything else here is shared by both kinds.
    /// </summary>
    public abstract class ContractOffHireControllerBase : OffHireControllerBase, IContractSearch, IItemSearch, ISignatureController<ContractOffHireState>
    {
        /// <summary>
        /// Guards FormStateChanged and the reset-and-reload in SetAnalysisGroupFilter. A C# lock is
        /// reentrant, so the nested RaiseStateChanged calls made by Reset and SearchForContract
        /// inside that lock, on the same thread, do not block.
        /// </summary>
        private object stateLock = new object();
        /// <summary>
        /// Receives every still-available matching line when a scan hits several non-unique lines
        /// and the grouping option is on; the constructor rejects null, so SearchForItem can call
        /// it without a check.
        /// </summary>
        protected System.Action<List<ContractOffHireItem>> askGroupNonUniqueItemsInOffHire;
        /// <summary>
        /// Returned to the base class through the GetBay override.
        /// </summary>
        private string bay = string.Empty;
        /// <summary>
        /// Passed to ProjectContractSearch only when projectSearch is set; the constructor
        /// overwrites the initialiser, so it can end up null when the caller omits the argument.
        /// </summary>
        protected List<string> childContracts = new List<string>();
        /// <summary>
        /// Created once by InitContractSearch; SearchForContract delegates to it, and it calls
        /// LoadItems back to fill State with the contract's items.
        /// </summary>
        protected SearchForOffHireBase contractSearch;

        protected bool projectSearch;

        /// <summary>
        /// Sets up the search object last because ProjectContractSearch and ContractSearch receive
        /// DocumentType, which must already be assigned when InitContractSearch runs.
        /// </summary>
        protected ContractOffHireControllerBase(IAppServices session, OffhireTypeEnum documentType,
            IImageLoader imageLoader, bool projectSearch, string bay,
            System.Action<List<ContractOffHireItem>> askGroupNonUniqueItemsInOffHire, OffHireControllerParameters offHireControllerParameters,
            List<string> childContracts = null)
            : base(session, imageLoader, offHireControllerParameters)
        {
            Session = session;
            this.childContracts = childContracts;
            DocumentType = documentType;
            this.bay = bay;
            this.projectSearch = projectSearch;
            this.askGroupNonUniqueItemsInOffHire = askGroupNonUniqueItemsInOffHire ?? throw new ArgumentNullException(nameof(askGroupNonUniqueItemsInOffHire));
            // Must stay after DocumentType is set; moving it earlier would hand the search object
            // the default document type.
            InitContractSearch(projectSearch, childContracts);
        }

        public bool AllItemsOffHired { get; set; }
        public int UnResolvedSupplierRecallsCount { get; set; }
        public event EventHandler FormStateChanged;
        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchContract;
        public event EventHandler<ShowMessageEventArgs> ShowMessage;
        public event EventHandler<ShowFilterEventArgs> ShowFilter;
        public event EventHandler<SendEmailEventArgs> OffHireSaved;
        public event EventHandler ImagesChanged;
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;
        public event EventHandler<ItemSearchEventArgs> ItemSearch;
        public event EventHandler<GenericEventArgs<ContractOffHireItem>> ItemUpdated;
        public event EventHandler<GenericEventArgs<ContractOffHireItem>> LiveOffHireItem;
        public event EventHandler<SupplierRecallsFoundEventArgs> SupplierRecallsFound;
        public event EventHandler AllSupplierRecallsProcessed;
        public event EventHandler<OffHireOpenNonUniqueQuantitiesEventArgs> OpenNonUniqueQuantities;
        public abstract bool LiveOffHire { get; }
        public abstract Action<ContractOffHireItem> RaiseItemOffHired { get; }

        public abstract void HandleGroupedNonUniqueItems(string firstItemRecId);

        public abstract void StartRefreshThread();

        public abstract void StopRefreshThread();

        public abstract void ProcessOffHires(Action<int> updateProgress);

        public abstract void OffHireAccessories(ContractOffHireItem parent);

        /// <summary>
        /// Returns true when a line with at least one unit still on site matches the scanned text,
        /// false otherwise. Only the first match is off-hired, unless several non-unique matches
        /// trigger the grouping callback. When nothing matches, office sessions, or sessions with
        /// configured searching disabled, get a warning; otherwise the advanced item search opens
        /// pre-filled with the scanned text. A negative beep and ItemSearch are raised on every
        /// failed lookup.
        /// </summary>
        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            var availableItems = GetAvailableItems(itemNo);

            var offHireItem = availableItems.FirstOrDefault();

            if (offHireItem != null)
            {
                // Example: two non-unique lines both carry the scanned item number and both still
                // have units on site, so both go to the callback and neither is counted here. A
                // single match, or a unique first match, falls through to OffHireItem.
                if (Session.MobileSystemOptions.NonUniqueOffHiredAsGroup && availableItems.Count > 1 &&
                    !offHireItem.Unique)
                {
                    askGroupNonUniqueItemsInOffHire(availableItems);
                    RaisePlaySound(SoundType.BeepPositive);
                    return true;
                }

                OffHireItem(offHireItem);
                RaiseItemSearched();
                return true;
            }

            if (Session.IsOffice || !Session.MobileSystemOptions.ConfiguredSearchingEnabled)
            {
                RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, string.Empty,
                    textManager.ItemNotFound()));
            }
            else
            {
                RaiseShowAdvancedItemSearch(new ShowAdvancedStockItemSearchEventArgs {SearchText = itemNo});
            }

            RaisePlaySound(SoundType.BeepNegative);
            RaiseItemSearched();
            return false;
        }

        /// <summary>
        /// Counts one unit of the item as returned OK. Non-unique items go to the quantity popup
        /// instead when that option is on, and no count changes. After counting, the subclass hook
        /// RaiseItemOffHired runs, then accessories are handled, then at most one metered or fuel
        /// event fires. Those events fire only for corporate sessions with live off-hire off.
        /// </summary>
        public void OffHireItem(ContractOffHireItem item)
        {
            if (!item.Unique && Session.MobileSystemOptions.NonUniqueQuantitiesPopup)
            {
                RaiseShowNonUniqueQuantitiesScreen(item);
                return;
            }

            // QuantityOK is the running total for the item, and TransactionQuantityOK below is the
            // part counted in this session; both rise together on a scan.
            item.QuantityOK += 1;

            if (item.Type == ContractItem.TypeEnum.SellItem &&
                Session.SystemOptions.OHSaleItemsAsSoldNotReturned)
            {
                // Sale items are treated as sold for whatever has not been returned. Example: 5 on
                // site and QuantityOK now 2 gives QuantitySold 3, and the figure shrinks as more
                // units are scanned back.
                item.QuantitySold = item.QuantityOnSite - item.QuantityOK;
                item.SalesItemsSold = true;
            }

            item.TransactionQuantityOK += 1;

            RaiseItemOffHired(item);

            OffHireAccessories(item);

            RaisePlaySound(SoundType.BeepPositive);

            // Display fuel item screen if required
            if (item.Metered && item.FuelManagedItem && Session.SystemOptions.UseFuelManagement &&
                Session.IsCorporate && !Session.MobileSystemOptions.LiveOffHire)
            {
                RaiseMeteredFuelItemFound(item);
            }
            // Raise metered event
            else if (item.Metered && Session.IsCorporate && !Session.MobileSystemOptions.LiveOffHire)
            {
                RaiseMeteredItemFound(item);
            }
            // Raise fuel item found
            else if (item.FuelManagedItem && Session.SystemOptions.UseFuelManagement &&
                     Session.IsCorporate && !Session.MobileSystemOptions.LiveOffHire)
            {
                RaiseFuelItemFound(item);
            }
        }
        
        private void RaiseShowNonUniqueQuantitiesScreen(ContractOffHireItem item)
        {
            OpenNonUniqueQuantities?.Invoke(this, new OffHireOpenNonUniqueQuantitiesEventArgs(item));
        }

        /// <summary>
        /// Holds the contract, items, signatures and checklists for the off-hire in progress; Reset
        /// replaces it with a fresh instance rather than clearing it.
        /// </summary>
        public ContractOffHireState State { get; set; }
        public OffhireTypeEnum DocumentType { get; private set; }
        public bool CaptureItemImages
        {
            get { return Session.MobileSystemOptions.CaptureItemImages; }
        }

        #region Search

        /// <summary>
        /// The current State is handed to the search so it can fill it, together with the
        /// filter-by-parent option. HandleSearchResult turns the outcome into messages and returns
        /// whether a contract is now loaded.
        /// </summary>
        public bool SearchForContract(string searchText)
        {
            var contractSearchResult =
                contractSearch.SearchForContract(searchText, State, Session.MobileSystemOptions.FilterByParentAtOffhire);

            return HandleSearchResult(contractSearchResult, searchText);
        }

        #endregion Search

        public Contract Contract
        {
            get { return State.Contract; }
        }

        /// <summary>
        /// True only while the form is in the Offhire state, which is the state a successful
        /// contract search leaves it in.
        /// </summary>
        public bool ContractLoaded
        {
            get { return State.State == ContractOffHireState.FormState.Offhire; }
        }

        /// <summary>
        /// Gate shared by SaveSignatures and CheckValid: signatures are collected only when the
        /// option is on and live off-hire is off.
        /// </summary>
        public bool CaptureSignatureAndNoLiveOffHire
        {
            get { return Session.MobileSystemOptions.ContractOffhireSignature && !Session.MobileSystemOptions.LiveOffHire; }
        }

        public void RaiseShowAdvancedItemSearch(ShowAdvancedStockItemSearchEventArgs e)
        {
            ShowAdvancedSearchItem?.Invoke(this, e);
        }

        public void RaiseSupplierRecallsFound(SupplierRecallsFoundEventArgs e)
        {
            SupplierRecallsFound?.Invoke(this, e);
        }

        public void RaiseAllSupplierRecallsProcessed()
        {
            AllSupplierRecallsProcessed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Restores the persisted off-hire after a restart, or starts with an empty state when none
        /// was saved. Supplier recalls are not read from the app database with the items, so they
        /// are attached again by matching ItemNo against the data database. FormStateChanged is
        /// raised in both cases so the UI redraws.
        /// </summary>
        public void Initialize()
        {
            State = Session.DBApp.LoadSingle<ContractOffHireState>();
            if (State == null)
            {
                State = new ContractOffHireState();
            }
            else
            {
                if (State.ContNo != null)
                {
                    State.Contract = contractHelper.GetContract(State.ContNo, true);
                }

                State.Items = Session.DBApp.LoadAll<ContractOffHireItem>();

                foreach (var item in State.Items)
                {
                    item.SupplierRecalls = Session.DBData.GetTable<SupplierRecallDTO>().Where(x => x.ItemNo == item.ItemNo).ToList();
                }
            }

            RaiseStateChanged();
        }

        /// <summary>
        /// Counterpart of Initialize. It writes the single state record, every item (the predicate
        /// accepts all) and the checklists when there are any, so a later Initialize can rebuild
        /// the screen.
        /// </summary>
        public void SaveState()
        {
            Session.DBApp.FlushSingle(State);

            Session.DBApp.Flush(State.GetItems(a => true, refreshItemLock, Session.MobileSystemOptions.LiveOffHire));

            if (State.Checklists != null)
            {
                Session.DBApp.Flush(State.Checklists);
            }
        }

        /// <summary>
        /// Maps a search outcome to UI actions. The abandoned, complete, no-items and offline
        /// results each set a warning and reset the form. Not-found opens the advanced contract
        /// search with the typed text and shows no message. Loaded raises FormStateChanged and is
        /// the only case that returns true; any other result returns false with no message.
        /// </summary>
        protected bool HandleSearchResult(ContractSearchResult contractSearchResult, string searchText)
        {
            string message = string.Empty;
            bool contractLoaded = false;

            switch (contractSearchResult)
            {
                case ContractSearchResult.ContractAbandoned:
                    message = string.Format(textManager.ThisContractIsStatus(), textManager.Abandoned());
                    Reset();
                    break;
                case ContractSearchResult.ContractComplete:
                    message = string.Format(textManager.ThisContractIsStatus(), textManager.Complete());
                    Reset();
                    break;
                case ContractSearchResult.ContracthasNoItems:
                    message = textManager.ContractHasNoItemsOnHire();
                    Reset();
                    break;
                case ContractSearchResult.Offline:
                    message = textManager.OfflineLiveOffHire();
                    Reset();
                    break;
                case ContractSearchResult.ContractNotFound:
                    RaiseShowAdvancedSearch(searchText);
                    break;
                case ContractSearchResult.ContractLoaded:
                    RaiseStateChanged();
                    contractLoaded = true;
                    break;
            }

            // Message is still empty for the not-found and loaded cases, so a warning appears only
            // for the four failing outcomes.
            if (message != string.Empty)
            {
                RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, string.Empty,
                    message));
            }

            return contractLoaded;
        }

        /// <summary>
        /// A public reset does not preserve the filter, so it is cleared when
        /// ResetFiltersPerContract is on.
        /// </summary>
        public void Reset()
        {
            Reset(false);
        }

        /// <summary>
        /// Runs only when signatures are captured without live off-hire. A breakdown without
        /// replacement also records a collection proof of delivery first. The photos are deleted
        /// last, after SavePOD and CompleteOHAction have read them to queue their image
        /// transactions; deleting them earlier would send no images.
        /// </summary>
        public void SaveSignatures()
        {
            if (CaptureSignatureAndNoLiveOffHire)
            {
                if (DocumentType == OffhireTypeEnum.BreakdownNoReplacement)
                {
                    SavePOD();
                }

                CompleteOHAction();
                Photo.DeletePhotos(Session.DBData, State.Key);
            }
        }

        /// <summary>
        /// Invoked from search, reset, initialise and additional-charge changes; the lock keeps a
        /// notification from overlapping the filter reload in SetAnalysisGroupFilter.
        /// </summary>
        public void RaiseStateChanged()
        {
            lock (stateLock)
            {
                FormStateChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Flips an item between fully off-hired and not off-hired. Unknown keys, and any call
        /// while live off-hire is on, are ignored. When Quantity already equals QuantityOnSite the
        /// item is cleared; otherwise the remainder is added. Example: 4 on site with Quantity 1
        /// goes through OffHireAll, and QuantityOK rises by 3.
        /// </summary>
        public void ToggleQuantity(string key)
        {
            var item = State.GetItems(x => x.Key == key, refreshItemLock, Session.MobileSystemOptions.LiveOffHire).FirstOrDefault();

            if (item == null || Session.MobileSystemOptions.LiveOffHire)
            {
                return;
            }

            if (item.QuantityOnSite == item.Quantity)
            {
                OffHireNone(key);
            }
            else
            {
                OffHireAll(key);

                // Metered and fuel events are raised only on the way to fully off-hired, never
                // when clearing, and in the same priority order as OffHireItem.
                if (item.Metered && item.FuelManagedItem && Session.SystemOptions.UseFuelManagement &&
                    Session.IsCorporate && !Session.MobileSystemOptions.LiveOffHire)
                {
                    RaiseMeteredFuelItemFound(item);
                }

                // Raise metered event
                else if (item.Metered && Session.IsCorporate && !Session.MobileSystemOptions.LiveOffHire)
                {
                    RaiseMeteredItemFound(item);
                }

                // Raise fuel item found
                else if (item.FuelManagedItem && Session.SystemOptions.UseFuelManagement &&
                         Session.IsCorporate && !Session.MobileSystemOptions.LiveOffHire)
                {
                    RaiseFuelItemFound(item);
                }
            }
        }

        /// <summary>
        /// Adds the remaining on-site quantity to the OK quantity
        /// </summary>
        /// <param name="key"></param>
        private void OffHireAll(string key)
        {
            var item = State.GetItems(x => x.Key == key, refreshItemLock, Session.MobileSystemOptions.LiveOffHire).FirstOrDefault();
            if (item != null)
            {
                item.QuantityOK += item.QuantityOnSite - item.Quantity;
                item.TransactionQuantityOK = item.QuantityOK;

                if (item.Type == ContractItem.TypeEnum.SellItem &&
                    Session.SystemOptions.OHSaleItemsAsSoldNotReturned)
                {
                    item.QuantitySold = item.QuantityOnSite - item.QuantityOK;
                    item.SalesItemsSold = true;
                }

                RaiseItemUpdated(item);

                OffHireAccessories(item);
            }
        }

        /// <summary>
        /// Used by ToggleQuantity and callable directly. Unknown keys do nothing, and ItemUpdated
        /// is raised only when the item exists.
        /// </summary>
        public void OffHireNone(string key)
        {
            var item = State.GetItems(x => x.Key == key, refreshItemLock, Session.MobileSystemOptions.LiveOffHire).FirstOrDefault();
            if (item != null)
            {
                // Clears every outcome quantity along with the sold flag. The Transaction*
                // counters are cleared too.
                item.QuantityOK = 0;
                item.TransactionQuantityOK = 0;
                item.TransactionQuantityDamaged = 0;
                item.TransactionQuantityLost = 0;
                item.QuantityDamaged = 0;
                item.QuantityLost = 0;
                item.QuantitySold = 0;
                item.SalesItemsSold = false;
                RaiseItemUpdated(item);
            }
        }

        /// <summary>
        /// Returns the first problem found as display text, or an empty string when the off-hire
        /// can be saved. Checks run in this order: required photos, at least one line with Quantity
        /// above zero (skipped for in-works documents), per-item validation, signature fields and
        /// office checklists. Per-item errors are not stopped at the first one. Example: two items
        /// failing validation return both messages, one per line.
        /// </summary>
        public string CheckValid()
        {
            if (!ValidatePhotos())
            {
                return string.Format(textManager.PhotosRequired());
            }

            if (DocumentType != OffhireTypeEnum.InWorksway)
            {
                if (!State.GetItems(x => x.Quantity > 0, refreshItemLock, Session.MobileSystemOptions.LiveOffHire).Any())
                {
                    return textManager.NoItemsSelected();
                }
            }

            StringBuilder values = new StringBuilder();
            bool hasError = false;

            // Only lines with Quantity above zero are validated, so untouched lines never block
            // saving.
            foreach (var item in State.GetItems(x => x.Quantity > 0, refreshItemLock, Session.MobileSystemOptions.LiveOffHire))
            {
                var error = offHireItemHelper.Validate(item, Session);
                if (!string.IsNullOrWhiteSpace(error))
                {
                    values.AppendLine(error);
                    hasError = true;
                }
            }

            if (hasError)
            {
                return values.ToString();
            }

            if (CaptureSignatureAndNoLiveOffHire)
            {
                // Name, customer signature and, with TwoSignatures, the employee signature are
                // checked in that order, and the first one missing is reported.
                if (string.IsNullOrEmpty(State.CustomerName))
                {
                    return string.Format(textManager.EntityRequired(), textManager.PrintedName());
                }

                if (State.CustomerSignature == null)
                {
                    return string.Format(textManager.EntityRequired(), textManager.CustomerSignature());
                }

                if (Session.MobileSystemOptions.TwoSignatures && State.EmployeeSignature == null)
                {
                    return string.Format(textManager.EntityRequired(), textManager.EmployeeSignature());
                }
            }

            // Only office sessions must have every loaded checklist passed before saving.
            if (Session.IsOffice && CheckForIncompleteChecklists())
            {
                return textManager.AllChecklistsmustbecompleted();
            }

            return string.Empty;
        }

        /// <summary>
        /// Checked before the signature screen opens: photos first, then the base-class
        /// ValidateItems over all items, not only those with Quantity above zero.
        /// </summary>
        public string CheckSignatureAllowed()
        {
            if (!ValidatePhotos())
            {
                return string.Format(textManager.PhotosRequired());
            }

            var errors = ValidateItems(State.GetItems(a => true, refreshItemLock, Session.MobileSystemOptions.LiveOffHire));
            if (!string.IsNullOrEmpty(errors))
            {
                return errors;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns empty text when signatures are off or no text is configured. Otherwise %ACCTNO%
        /// and %ACCTNAME% are replaced with the loaded contract's account number and name. Example:
        /// "Signed for %ACCTNO%" with account A1 becomes "Signed for A1".
        /// </summary>
        public string GetSignatureText()
        {
            string signatureText = string.Empty;
            if (Session.MobileSystemOptions.ContractOffhireSignature)
            {
                signatureText = Session.MobileSystemOptions.OffhireSignatureText;
                if (signatureText == null)
                {
                    signatureText = string.Empty;
                }

                signatureText = signatureText.Replace("%ACCTNO%", State.Contract.Acct);
                signatureText = signatureText.Replace("%ACCTNAME%", State.Contract.AcctName);
            }

            return signatureText;
        }

        public void RaiseShowMessage(ShowMessageEventArgs args)
        {
            ShowMessage?.Invoke(this, args);
        }

        /// <summary>
        /// Re-runs the contract search so a newly chosen analysis-group filter takes effect. The
        /// contract number is read before Reset, because Reset replaces State. Reset(true) keeps
        /// the filter the user just picked. Nothing happens unless a contract is loaded.
        /// </summary>
        public void SetAnalysisGroupFilter()
        {
            lock (stateLock)
            {
                if (State.State == ContractOffHireState.FormState.Offhire)
                {
                    var contNo = State.ContNo;
                    Reset(true);
                    SearchForContract(contNo);
                }
            }
        }

        /// <summary>
        /// Builds the arguments only when there is a subscriber. Group counts are filled in only in
        /// Groups mode with a contract loaded, from contract filters looked up by contract number,
        /// document type and POD number as text.
        /// </summary>
        public void RaiseShowFilter()
        {
            if (ShowFilter != null)
            {
                var eventArgs = new ShowFilterEventArgs();
                eventArgs.FilterType = (FilterTypeEnum.FilterType)Session.MobileSystemOptions.GetFilterByModeOffHire(Session);

                if (eventArgs.FilterType == FilterTypeEnum.FilterType.Groups && State.State == ContractOffHireState.FormState.Offhire)
                {
                    var contract = contractHelperOffHire.GetContractFilters(State.ContNo, DocumentType, State.PODNo.ToString());
                    eventArgs.SetGroupNameCountsFromContract(contract);
                }

                eventArgs.MenuSource = MenuSource.OffHire;
                ShowFilter(this, eventArgs);
            }
        }

        /// <summary>
        /// MobileRecid is set by CreateMobileAction for the customer signature, so raising this
        /// before SaveSignatures sends an empty or stale id.
        /// </summary>
        public void RaiseOffHireSaved()
        {
            OffHireSaved?.Invoke(this, new SendEmailEventArgs(State.Contract.DelEmail, State.ContNo, State.MobileRecid));
        }

        #region Images

        /// <summary>
        /// The photo is tied to both the off-hire state key and the item key, which is how
        /// GetItemPhotos, ValidatePhotos and the upload methods find it again. Its notes read like
        /// "Drill - D100". ImagesChanged is raised even when the key matches no item and nothing is
        /// saved.
        /// </summary>
        public void AddItemImage(string itemKey, string fileName)
        {
            var item = State.GetItems(x => x.Key == itemKey, refreshItemLock, Session.MobileSystemOptions.LiveOffHire).FirstOrDefault();

            if (item != null)
            {
                var image = new Photo();
                image.ParentKey = State.Key;
                image.ItemKey = itemKey;
                image.FileName = fileName;
                image.Notes = $"{item.ItemDesc} - {item.ItemNo}";
                Session.DBData.Save(image);
            }

            RaiseImagesChanged();
        }

        /// <summary>
        /// Filters on both keys, so photos left from an earlier off-hire of the same item under
        /// another state key are not returned.
        /// </summary>
        public List<Photo> GetItemPhotos(string itemKey)
        {
            return Session.DBData.GetTable<Photo>().Where(x => x.ParentKey == State.Key && x.ItemKey == itemKey).ToList();
        }

        /// <summary>
        /// Loads the photo by its own key and deletes it, then tells the UI to refresh.
        /// </summary>
        public void RemoveImage(string imageKey)
        {
            var image = Session.DBData.LoadSingle<Photo>(imageKey);
            Session.DBData.Delete(image);
            RaiseImagesChanged();
        }

        /// <summary>
        /// Returns every item needing at least one image, not only those needing four;
        /// ValidatePhotos reuses it.
        /// </summary>
        public List<ContractOffHireItem> GetFourPhotoItems()
        {
            return State.GetItems(x => x.RequiredImageCount > 0, refreshItemLock, Session.MobileSystemOptions.LiveOffHire).ToList();
        }

        #endregion Images

        /// <summary>
        /// Builds the grouped quantities entity, using the quantities from tracked items.
        /// </summary>
        protected GroupedQuantities BuildGroupedQuantities(ContractOffHireItem item)
        {
            // Reads the Transaction* counters of this session, not the QuantityOK, QuantityDamaged
            // and QuantityLost totals.
            return new GroupedQuantities
            {
                TotalQuantityDamaged = item.TransactionQuantityDamaged,
                TotalQuantityLost = item.TransactionQuantityLost,
                TotalQuantityOK = item.TransactionQuantityOK
            };
        }

        /// <summary>
        /// Zeros out the quantities from tracked items.
        /// </summary>
        protected void ZeroOutQuantities(ContractOffHireItem item)
        {
            // Unlike OffHireNone, this leaves QuantitySold and SalesItemsSold unchanged and raises
            // no ItemUpdated.
            item.TransactionQuantityOK = 0;
            item.TransactionQuantityDamaged = 0;
            item.TransactionQuantityLost = 0;
            item.QuantityOK = 0;
            item.QuantityDamaged = 0;
            item.QuantityLost = 0;
        }

        protected override string GetBay()
        {
            return bay;
        }

        /// <summary>
        /// Resolves a scanned code to lines that still have units to off-hire. A composed stock
        /// number replaces the text with the first composed item number. Matching on barcode or
        /// item number ignores case. When nothing matches, the barcode table maps an alternative
        /// barcode to its item number, which is then compared exactly. Both searches pass the
        /// abstract LiveOffHire property, not the system option. An empty list means nothing is
        /// available.
        /// </summary>
        protected List<ContractOffHireItem> GetAvailableItems(string itemNo)
        {
            var matchingNumbers = StockCompositionHelper.GetListOfComposedItemNumbers(itemNo, Session);
            if (matchingNumbers.Any())
                itemNo = matchingNumbers[0];

            // A line qualifies only while QuantityOnSite minus Quantity is at least 1. Example: 3
            // on site with Quantity 3 is excluded, so the next scan falls through to the barcode
            // lookup and then to "not found".
            var availableItems = State.GetItems(x =>
                    (x.Barcode.ToLower() == itemNo.ToLower()
                     || x.ItemNo.ToLower() == itemNo.ToLower())
                    && x.QuantityOnSite - x.Quantity >= 1, refreshItemLock,
                LiveOffHire);

            if (availableItems.Count() == 0)
            {
                var barcode = Session.DBData.GetTable<Barcode>()
                    .Where(b => b.BarcodeNo.ToLower() == itemNo.ToLower())
                    .FirstOrDefault();

                if (barcode != null)
                {
                    availableItems = State.GetItems(x => x.ItemNo == barcode.ItemNo && x.QuantityOnSite - x.Quantity >= 1,
                        refreshItemLock, LiveOffHire);
                }
            }

            return availableItems.ToList();
        }

        protected void RaiseLiveOffHireItem(ContractOffHireItem offHireItem)
        {
            LiveOffHireItem?.Invoke(this, new GenericEventArgs<ContractOffHireItem>(offHireItem));
        }

        protected void RaiseItemSearched()
        {
            ItemSearch?.Invoke(this, new ItemSearchEventArgs(null));
        }

        /// <summary>
        /// In-works documents read the QtyOHNC figures instead of the on-site figures;
        /// ItemAvailableForOffHire follows this choice.
        /// </summary>
        protected override bool GetFromOHNC()
        {
            return DocumentType == OffhireTypeEnum.InWorksway;
        }

        /// <summary>
        /// Walks the items in list order and compares each with its neighbours. FirstInGroup is set
        /// when an item is not related to the one before, and LastInGroup when it is not related to
        /// the one after. The ends get null neighbours. The flags are only ever set to true, so
        /// this relies on LoadItems having built a fresh list with children placed under their
        /// parents.
        /// </summary>
        protected void SetItemRelations()
        {
            for (var i = 0; i < State.GetItemsCount(refreshItemLock, Session.MobileSystemOptions.LiveOffHire); i++)
            {
                var item = State.GetItemByIndex(i, refreshItemLock, Session.MobileSystemOptions.LiveOffHire);
                ContractOffHireItem previousItem = null;
                ContractOffHireItem nextItem = null;

                if (i > 0)
                {
                    previousItem = State.GetItemByIndex(i - 1, refreshItemLock, Session.MobileSystemOptions.LiveOffHire);
                }

                if (i < State.GetItemsCount(refreshItemLock, Session.MobileSystemOptions.LiveOffHire) - 1)
                {
                    nextItem = State.GetItemByIndex(i + 1, refreshItemLock, Session.MobileSystemOptions.LiveOffHire);
                }

                if (!item.IsRelatedTo(previousItem))
                {
                    item.FirstInGroup = true;
                }

                if (!item.IsRelatedTo(nextItem))
                {
                    item.LastInGroup = true;
                }
            }
        }

        protected void RaiseItemUpdated(ContractOffHireItem item)
        {
            ItemUpdated?.Invoke(this, new GenericEventArgs<ContractOffHireItem>(item));
        }

        /// <summary>
        /// Sets the QuantityOnSite and QuantityOK properties of an OffHireItem based on its parent contract item
        /// </summary>
        /// <param name="offHireItem"></param>
        /// <param name="contractItem"></param>
        protected void SetQuantities(ContractOffHireItem offHireItem, ContractItem contractItem)
        {
            // The SupplierRecalls list must be set before this runs, as LoadItems does, because it
            // is read for the prefilled OK count. OffHire uses QtyOnSite and leaves OK at 0 for
            // the user to count. A breakdown takes the smaller of ColQty and QtyOnSite: ColQty 2
            // with QtyOnSite 5 gives 2 on site and 2 OK. In-works uses QtyOHNC. Any item with a
            // supplier recall starts at 0 OK, and other document types leave both values unset.
            switch (DocumentType)
            {
                case OffhireTypeEnum.OffHire:
                    offHireItem.QuantityOnSite = contractItem.QtyOnSite;
                    offHireItem.QuantityOK = 0;
                    break;
                case OffhireTypeEnum.BreakdownNoReplacement:
                    if (contractItem.ColQty <= contractItem.QtyOnSite)
                    {
                        offHireItem.QuantityOnSite = contractItem.ColQty;
                        offHireItem.QuantityOK = offHireItem.SupplierRecalls.Count > 0 ? 0 : contractItem.ColQty;
                    }
                    else
                    {
                        offHireItem.QuantityOnSite = contractItem.QtyOnSite;
                        offHireItem.QuantityOK = offHireItem.SupplierRecalls.Count > 0 ? 0 : contractItem.QtyOnSite;
                    }
                    break;
                case OffhireTypeEnum.InWorksway:
                    offHireItem.QuantityOnSite = contractItem.QtyOHNC;
                    offHireItem.QuantityOK = offHireItem.SupplierRecalls.Count > 0 ? 0 : contractItem.QtyOHNC;
                    break;
            }
        }

        /// <summary>
        /// In-works documents accept only in-works lines with QtyOHNC above zero. All other
        /// documents accept on-hire or in-works lines that have QtyOnSite above zero.
        /// </summary>
        protected bool ItemAvailableForOffHire(ContractItem item)
        {
            bool available = false;

            if (GetFromOHNC())
            {
                if (item.Status == ContractItem.StatusEnum.InworksWay && item.QtyOHNC > 0)
                {
                    available = true;
                }
            }
            else if (item.QtyOnSite > 0)
            {
                if (item.Status == ContractItem.StatusEnum.OnHire)
                {
                    available = true;
                }
                else if (item.Status == ContractItem.StatusEnum.InworksWay)
                {
                    available = true;
                }
            }

            return available;
        }

        /// <summary>
        /// Opens the advanced contract search with the typed text and filter 0; nothing is built
        /// when no one listens.
        /// </summary>
        protected void RaiseShowAdvancedSearch(string searchText)
        {
            if (ShowAdvancedSearchContract != null)
            {
                var e = new ShowAdvancedSearchEventArgs();
                e.SearchText = searchText;
                e.SearchFilter = 0;
                ShowAdvancedSearchContract(this, e);
            }
        }

        /// <summary>
        /// Callback used by the search objects to turn a loaded contract into off-hire items. It
        /// copies the line fields, sets the quantities and sale flag, and places each child under
        /// its parent. It then drops lines with nothing on site, marks group boundaries, and for
        /// office breakdown or in-works documents loads checklists. With clearlist false, new items
        /// are added to those already in State.
        /// </summary>
        protected void LoadItems(Contract contract, bool clearlist)
        {
            if (clearlist)
            {
                State.Items = new List<ContractOffHireItem>();
            }

            // Ordering by whether InspPARITEM is set puts parents (false) before children (true),
            // and LINQ's OrderBy keeps the original order within each group. That way a child's
            // parent is already in State when the child is placed.
            var contractItems = contract.Items.Where(x => ItemAvailableForOffHire(x)).OrderBy(x => !string.IsNullOrEmpty(x.InspPARITEM));

            foreach (var contractItem in contractItems)
            {
                var offHireItem = new ContractOffHireItem();

                offHireItem.InspRecId = contractItem.InspRECID;
                offHireItem.ItemNo = contractItem.ItemNo;
                offHireItem.ItemDesc = contractItem.Description;
                offHireItem.TypeName = offHireItemHelper.GetTypeName(contractItem.Type);
                offHireItem.Type = contractItem.Type;
                offHireItem.XHSuppName = contractItem.XHSupp;
                offHireItem.Barcode = contractItem.Barcode;
                offHireItem.ParentRecId = contractItem.InspPARITEM;
                offHireItem.DaysUnavail = contractItem.DaysUnav;
                offHireItem.Unique = contractItem.Unique;
                offHireItem.RequiredImageCount = contractItem.MobileImages;
                offHireItem.Metered = contractItem.Metered;
                // The meter reading is set through the helper rather than copied directly.
                offHireItemHelper.SetMeterReading(offHireItem, true, contractItem.Meter);
                offHireItem.SupplierRecalls = contractItem.SupplierRecalls;
                offHireItem.Contract = contract.ContNo;
                offHireItem.Account = contract.Acct;
                offHireItem.AccountName = contract.AcctName;
                offHireItem.Memo = contractItem.Memo;
                offHireItem.FuelManagedItem = contractItem.FuelManagedItem;
                offHireItem.FuelManagedFuelItem = contractItem.FuelManagedFuelItem;
                offHireItem.IsXHireItem = contractItem.Type == CommonData.Models.ContractItem.TypeEnum.XHireItem;

                // Runs after SupplierRecalls is assigned above, because SetQuantities reads the
                // recall count.
                SetQuantities(offHireItem, contractItem);

                // Only standard rental lines count as non-sale; every other line type, cross-hire
                // included, is marked as a sale.
                if (contractItem.Type == ContractItem.TypeEnum.StandardRentalItem)
                {
                    offHireItem.IsSale = false;
                }
                else
                {
                    offHireItem.IsSale = true;
                }

                if (string.IsNullOrEmpty(contractItem.InspPARITEM))
                {
                    offHireItem.IsParent = true;
                    State.AddItem(offHireItem, refreshItemLock, Session.MobileSystemOptions.LiveOffHire);
                }
                else
                {
                    var parentOffHireItem = State.GetItems(x => x.InspRecId == contractItem.InspPARITEM, refreshItemLock, Session.MobileSystemOptions.LiveOffHire).FirstOrDefault();
                    // A child whose parent line was not available for off-hire is appended at the
                    // end as a top-level row, not dropped.
                    if (parentOffHireItem != null)
                    {
                        State.InsertItemUnderParent(offHireItem, parentOffHireItem, refreshItemLock, Session.MobileSystemOptions.LiveOffHire);
                    }
                    else
                    {
                        State.AddItem(offHireItem, refreshItemLock, Session.MobileSystemOptions.LiveOffHire);
                    }
                }
            }

            // Removes lines left with nothing on site. Example: a breakdown line with ColQty 0 and
            // QtyOnSite 3 gets QuantityOnSite 0 and is dropped here. State.Items becomes a new
            // list.
            State.Items = State.GetItems(x => x.QuantityOnSite > 0, refreshItemLock, Session.MobileSystemOptions.LiveOffHire).ToList();

            SetItemRelations();

            if (Session.IsOffice)
            {
                if ((DocumentType == OffhireTypeEnum.BreakdownNoReplacement ||
                    DocumentType == OffhireTypeEnum.InWorksway) && State.Items.Count > 0)
                {
                    // Only runs when at least one item is left after the filter above.
                    // Checklists are looked up from the first item only.
                    State.Checklists = LoadChecklists(State.ChecklistPODNo, contract.ContNo, State.Items[0].ItemNo, State.Items[0].IsXHireItem);
                }
            }
        }

        private void RaiseImagesChanged()
        {
            ImagesChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Returns false as soon as one item with Quantity above zero has fewer saved photos than
        /// it requires. Example: 4 required and 3 stored fails. Items with nothing counted, and all
        /// items when image capture is off, pass.
        /// </summary>
        private bool ValidatePhotos()
        {
            if (CaptureItemImages)
            {
                var itemsWithPhotos = GetFourPhotoItems();
                foreach (var item in itemsWithPhotos)
                {
                    if (item.Quantity > 0)
                    {
                        if (Session.DBData.GetTable<Photo>().Count(x => x.ParentKey == State.Key && x.ItemKey == item.Key) <
                            item.RequiredImageCount)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces State with an empty one and writes it out at once, so a restart does not bring
        /// back the previous contract. The saved off-hire filter is cleared only when the caller
        /// does not preserve it and ResetFiltersPerContract is on. Subclasses may extend this.
        /// </summary>
        protected virtual void Reset(bool preserveFilter)
        {
            State = new ContractOffHireState();

            if (!preserveFilter && Session.MobileSystemOptions.ResetFiltersPerContract)
            {
                ContractFilterHelper.ClearFilter(Session.DBData, MenuSource.OffHire);
            }

            Session.DBApp.FlushSingle(State);

            RaiseStateChanged();
        }

        /// <summary>
        /// Project searches also cover the child contracts; single-contract searches instead get
        /// the transaction executor. Both receive LoadItems as their callback.
        /// </summary>
        private void InitContractSearch(bool projectSearch, List<string> childContracts)
        {
            if (projectSearch)
            {
                contractSearch = 
                    new ProjectContractSearch(Session, LoadItems, DocumentType, childContracts, contractHelperOffHire);
            }
            else
            {
                contractSearch = 
                    new ContractSearch(Session, LoadItems, DocumentType, contractHelperOffHire, transactionExecutor);
            }
        }

        /// <summary>
        /// Queues a collection proof-of-delivery transaction with the customer signature as its
        /// binary, the POD number, depot, user, contract, device id, signatory and notes. The
        /// timestamp uses DateTime.Now in the invariant sortable "s" pattern, yyyy-MM-ddTHH:mm:ss.
        /// Coordinates are added only when location capture is on and a fix exists. Standalone
        /// products also queue the photos against the POD.
        /// </summary>
        private void SavePOD()
        {
            var t = new Transaction(TransactionType.CmdSaveSignatureProofOfDel);
            t.Binary = State.CustomerSignature;
            t.Parameters.Add(ParameterType.Number, State.PODNo);
            t.Parameters.Add(ParameterType.Depot, Session.Depot);
            t.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
            t.Parameters.Add(ParameterType.ContractNo, State.ContNo);
            t.Parameters.Add(ParameterType.DelCol, Convert.ToInt16(ProofOfDelType.Collection).ToString());
            t.Parameters.Add(ParameterType.MobileRecId, Session.DeviceId);
            t.Parameters.Add(ParameterType.CustomerSignatory, State.CustomerName);
            t.Parameters.Add(ParameterType.FreeText, State.SignatureNotes);
            t.Parameters.Add(ParameterType.NetSiteUTCDateTime, DateTime.Now.ToString("s", CultureInfo.InvariantCulture));

            if (Session.MobileSystemOptions.CaptureSignatureLocations && Session.Location.HasLocation)
            {
                t.Parameters.Add(ParameterType.HasSignatureLocation, true);
                t.Parameters.Add(ParameterType.SignatureLatitude, Session.Location.Latitude);
                t.Parameters.Add(ParameterType.SignatureLongitude, Session.Location.Longitude);
            }

            Session.SaveTransaction(t);

            if (Session.AppSettings.ProductType == ElsaRaProductVersionEnum.Standalone)
            {
                SavePODImages();
            }
        }

        /// <summary>
        /// Queues one POD image transaction per stored photo of this off-hire, skipping any photo
        /// whose bytes could not be loaded; the second argument depends on the PreserveImages
        /// option.
        /// </summary>
        private void SavePODImages()
        {
            var images = Photo.GetPhotos(Session.DBData, State.Key);

            foreach (var image in images)
            {
                var imageBytes = imageLoader.LoadImage(image.FileName, !Session.MobileSystemOptions.PreserveImages);
                if (imageBytes != null)
                {
                    Transaction t = new Transaction(TransactionType.CmdSaveImagePOD);
                    t.Parameters.Add(ParameterType.Number, State.PODNo);
                    t.Parameters.Add(ParameterType.Depot, Session.Depot);
                    t.Parameters.Add(ParameterType.DelCol, Convert.ToInt16(ProofOfDelType.Collection).ToString());
                    t.Binary = imageBytes;
                    Session.SaveTransaction(t);
                }
            }
        }

        /// <summary>
        /// The customer action always comes first, because it sets State.MobileRecid and uploads
        /// the photos; the employee action is added only when two signatures are configured.
        /// </summary>
        private void CompleteOHAction()
        {
            CreateMobileAction(true);
            if (Session.MobileSystemOptions.TwoSignatures)
            {
                CreateMobileAction(false);
            }
        }

        /// <summary>
        /// Picks the customer signature and name, or the employee signature and the logged-in user
        /// name. Only the customer action asks for a new document number and depot when email
        /// reports are on. Only the customer action's returned id is kept, in State.MobileRecid and
        /// OffhireActionId, and used to attach the photos; the employee action's id is discarded.
        /// </summary>
        private void CreateMobileAction(bool customerSignature)
        {
            var signature = customerSignature ? State.CustomerSignature : State.EmployeeSignature;
            var name = customerSignature ? State.CustomerName : Session.Userlicence.Username;

            var signatureDetails = new SignatureActionHelper.ContractSignatureDetails(signature, State.ContNo,
                SignatureActionHelper.ContractSignatureDetails.ContractActionType.OffhireContract, name,
                State.SignatureNotes, State.StartDate, DateTime.Now, null, false, "", "", customerSignature);

            if (Session.MobileSystemOptions.EmailReports && customerSignature)
            {
                signatureDetails.NewDocNo = true;
                signatureDetails.Depot = Session.Depot;
            }

            var actionHelper = new SignatureActionHelper(Session);

            var mobileRecId = actionHelper.SaveSignatureMobileAction(signatureDetails);

            if (customerSignature)
            {
                State.MobileRecid = mobileRecId;
                OffhireActionId = mobileRecId;
                SaveSignatureActionImages(mobileRecId);
            }
        }

        /// <summary>
        /// Sends each loadable photo with its notes, linked to the customer signature action by
        /// mobileRecId and to the POD number.
        /// </summary>
        private void SaveSignatureActionImages(string mobileRecId)
        {
            var images = Photo.GetPhotos(Session.DBData, State.Key);

            foreach (var image in images)
            {
                var imageBytes = imageLoader.LoadImage(image.FileName, !Session.MobileSystemOptions.PreserveImages);
                if (imageBytes != null)
                {
                    var t = new Transaction(TransactionType.CmdSaveImageSignatureAction);
                    t.Binary = imageBytes;
                    t.Parameters.Add(ParameterType.ActCode, 5);
                    t.Parameters.Add(ParameterType.DocNo, State.PODNo);
                    t.Parameters.Add(ParameterType.FreeText, image.Notes);
                    t.Parameters.Add(ParameterType.InspMobileRecId, mobileRecId);
                    Session.SaveTransaction(t);
                }
            }
        }

        /// <summary>
        /// Delegates to the off-hire contract helper.
        /// </summary>
        public bool ChecklistsExist()
        {
            return contractHelperOffHire.ChecklistsExist();
        }

        /// <summary>
        /// Marks an unpassed checklist as passed when a TestResult with its key exists or it was
        /// already passed. Nothing is ever set back to not passed, and a null list is skipped.
        /// </summary>
        public void RefreshChecklistResults()
        {
            if (State.Checklists != null)
            {
                foreach (var checklist in State.Checklists)
                {
                    if (!checklist.Passed)
                    {
                        if (CheckForPassedChecklist(checklist.Key) || checklist.AlreadyPassed)
                        {
                            checklist.Passed = true;
                        }
                    }
                }
            }
        }

        private bool CheckForPassedChecklist(string podFormStateChecklistKey)
        {
            return Session.DBData.GetTable<TestResult>().Where(x => x.JobWizardFormStateKey == podFormStateChecklistKey)
                .Any();
        }

        /// <summary>
        /// True at the first checklist not passed; CheckValid calls this only for office sessions.
        /// </summary>
        private bool CheckForIncompleteChecklists()
        {
            foreach (var checklist in State.Checklists)
            {
                if (!checklist.Passed)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates only the first checklist with the given POD number, and ignores POD numbers with
        /// no checklist.
        /// </summary>
        public void UpdateMobileRecId(string mobileRecID, long podNo)
        {
            var checklist = State.Checklists.Where(a => a.PODNo == podNo).FirstOrDefault();
            if (checklist == null)
            {
                return;
            }

            checklist.MobileRecId = mobileRecID;
        }

        /// <summary>
        /// Returns the state's own list, so changes made by the caller affect State; returns null
        /// when no state exists.
        /// </summary>
        public List<PODFormStateChecklist> GetVisibleChecklists()
        {
            if (State != null)
            {
                return State.Checklists;
            }

            return null;
        }

        /// <summary>
        /// The online or offline helper is chosen by the session's current connectivity, with the
        /// same arguments either way.
        /// </summary>
        public List<PODFormStateChecklist> LoadChecklists(long podNo, string contNo, string itemNo, bool isXHire)
        {
            if (Session.Online)
            {
                return contractHelperOffHire.SearchforCollectionChecklistsOnline(podNo, contNo, itemNo, isXHire);
            }

            {
                return contractHelperOffHire.SearchforCollectionChecklistsOffline(podNo, contNo, itemNo, isXHire);
            }
        }

        /// <summary>
        /// Removes the charge from the pending list and redraws; nothing has been sent for it yet.
        /// </summary>
        public void CancelAddedItem(AddedAdditionalCharge item)
        {
            State.AdditionalCharges.Remove(item);
            RaiseStateChanged();
        }

        /// <summary>
        /// Only for corporate sessions with additional charges enabled. The first line with any OK,
        /// lost or damaged quantity supplies the parent record id, so at least one such line must
        /// exist or First throws. Each charge then gets a fresh dummy record id and produces two
        /// queued transactions in order: one adding the item to the contract, then one recording
        /// its off-hire against that parent.
        /// </summary>
        public void CreateContractOHAdditionalCharges()
        {
            if (Session.IsCorporate && Session.MobileSystemOptions.OHRAdditionalCharges)
            {
                var offHireparentRecID = State.Items.Where(a => a.QuantityOK + a.QuantityLost + a.QuantityDamaged > 0)
                    .Select(a => a.InspRecId).First();

                foreach (var charge in State.AdditionalCharges)
                {
                    charge.InspRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
                    var t = new Transaction(TransactionType.CmdAddItemToContract);
                    t.Parameters.Add(ParameterType.ContractNo, charge.Contno);
                    t.Parameters.Add(ParameterType.Number, charge.ItemNo);
                    t.Parameters.Add(ParameterType.OffQty, charge.Quantity);
                    t.Parameters.Add(ParameterType.Depot, charge.ItemDepot);
                    t.Parameters.Add(ParameterType.OFFACTIONDATE, DateTime.Now.Date);
                    t.Parameters.Add(ParameterType.DueDate, new DateTime(1899, 12, 30));
                    t.Parameters.Add(ParameterType.InspMobileRecId, string.Empty);
                    t.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
                    t.Parameters.Add(ParameterType.xInspRecId, charge.InspRecId ?? Support.GetDummyRecId(Session.AppSettings.ProductType));
                    t.Parameters.Add(ParameterType.Description, string.Empty);
                    t.Parameters.Add(ParameterType.ItemGroup, charge.ItemGroup);
                    t.Parameters.Add(ParameterType.IsXHireItem, false);
                    t.Parameters.Add(ParameterType.FilterbyParent, Session.Depot);
                    t.Parameters.Add(ParameterType.IsSaleItemRequest, false);
                    t.Parameters.Add(ParameterType.CopyQtyOK, 0);

                    // The shortage override parameter is added only for charges that asked for it;
                    // otherwise it is left out entirely.
                    if(charge.OverrideShortage)
                    {
                        t.Parameters.Add(ParameterType.ToShortNotSure, 1);
                    }

                    t.Parameters.Add(ParameterType.ContractUpdateReason, 1);

                    Session.SaveTransaction(t);

                    //Create quantities
                    OffHireItem item = new ContractOffHireItem()
                    {
                        Key = "N/A",
                        Meter = 0,
                        DaysUnavail = 0,
                        Notes = string.Empty,
                        SalesItemsSold = false
                    };

                    // A separate dummy id from the one given to the charge, passed alongside it to
                    // CreateTransaction.
                    var inspRecID = Support.GetDummyRecId(Session.AppSettings.ProductType);
                    Transaction transaction = CreateTransaction(charge.InspRecId, charge.Contno, charge.ItemNo,
                        charge.Description, "N/A", 0, 0,
                        0, 0, item.DaysUnavail, OffHireEnums.Source.Transaction, inspRecID,
                        DateTime.Now.Date, State.MobileRecid, String.Empty, false, String.Empty, false,
                        item.Notes, String.Empty, false, String.Empty, false, true, offHireparentRecID, 0);


                    Session.SaveTransaction(transaction);
                }
            }
        }
        
        /// <summary>
        /// Returns the list unchanged when no filter keyword is configured or the session is
        /// corporate. Otherwise it sorts by description, item number or subgroup, chosen by the
        /// keyword with case ignored, passing the parent and record id selectors so related rows
        /// can be handled together.
        /// </summary>
        public List<ContractOffHireItem> SortItems(List<ContractOffHireItem> items)
        {
            var availableProperties = new Dictionary<string, Func<ContractOffHireItem, object>>(StringComparer.OrdinalIgnoreCase)
            {
                {"ItemDescription", x => x.ItemDesc},
                {"ItemNumber", x => x.ItemNo},
                {"SubGroup", x => x.SubGroup}
            };

            var filterKey = Session.MobileSystemOptions?.FilterKeyword;

            if (string.IsNullOrEmpty(filterKey) || Session.IsCorporate)
            {
                return items;
            }
            
            return SortingHelper.SortByProperty(items, availableProperties, filterKey, x => x.ParentRecId, x => x.InspRecId);
        }

        /// <summary>
        /// Carried by OffHireSaved: the delivery email, contract number and signature action id of
        /// the saved off-hire.
        /// </summary>
        public class SendEmailEventArgs : EventArgs
        {
            public SendEmailEventArgs(string delEmail, string contNo, string mobileRecId)
            {
                DelEmail = delEmail;
                ContNo = contNo;
                MobileRecId = mobileRecId;
            }

            public string DelEmail { get; set; }
            public string ContNo { get; set; }
            public string MobileRecId { get; set; }
        }
    }
}

/*
 * Runs a proof-of-delivery form for one POD type (delivery, collection or exchange). It looks up a
 * POD by number, loads the contract, order or works order behind it, and turns that parent's lines
 * into editable PODFormStateItem rows. When committed, it validates the form and queues
 * transactions for the POD, its images, its items and a signed action. All form data lives in one
 * PODFormState, which SaveState writes to the app database and Initialize reads back, so an
 * unfinished form can be restored; Initialize discards a stored form of a different POD type. The
 * view learns of changes only through events (FormStateChanged, ImagesChanged, ItemUpdated,
 * ShowMessage, ShowAdvancedSearch), so callers act on those rather than on return values. The
 * usual order is Initialize or Search, then quantity edits, photos and SetSignature, then
 * CommitProofOfDel, which runs Validate before SaveProofOfDel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Android.App;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Search.Workshop;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.POD;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Core.MobileWorkingService;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using elsaRa.Mobile.Core.Options.MobileSystemOptions;
using elsaRa.Mobile.Common.Resources;
using Newtonsoft.Json;
using Contract = elsaRa.Mobile.CommonData.Models.Contract;
using ContractItem = elsaRa.Mobile.CommonData.Models.ContractItem;
using Transaction = elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses.Transaction;
using WorksOrder = elsaRa.Mobile.CommonData.Models.WorksOrder;
using WorksOrderItem = elsaRa.Mobile.CommonData.Models.WorksOrderItem;
using SQLite;

namespace elsaRa.Mobile.Core.POD
{
    /// <summary>
    /// Serves the photo display fragment through IPhotoDisplayFragmentController, with PODFormState
    /// as the state that fragment shows and edits.
    /// </summary>
    public class PODController : IPhotoDisplayFragmentController<PODFormState>
    {
        /// <summary>
        /// Looks up POD documents through GetProofOfDel; protected so subclasses can reach it.
        /// </summary>
        protected readonly PODHelper podHelper;
        /// <summary>
        /// Loads contracts and their child contracts, and commits added items in AddNewFuelItems.
        /// </summary>
        readonly ContractHelper contractHelper;
        readonly OrderHelper orderHelper;
        /// <summary>
        /// Product-specific instance picked in the constructor by
        /// WorkshopLoadHelper.GetProductSpecificInstance; used for works-order (job) lookups.
        /// </summary>
        protected readonly IWorkshopHelper workshopHelper;
        /// <summary>
        /// Reads photo files into bytes for the POD image and action image transactions.
        /// </summary>
        readonly IImageLoader imageLoader;
        readonly ITestSearchHelper searchHelper;
        /// <summary>
        /// When true, the set-off and arrival handling is skipped both in Search and in
        /// PopulateActions.
        /// </summary>
        public bool fromJourney;
        /// <summary>
        /// LoadItems(WorksOrder) keeps only works-order items whose collection or delivery journey
        /// id equals this value.
        /// </summary>
        public string JourneyId;
        public string JourneyStep = string.Empty;

        [Ignore]
        public string Acct { get; set; } = string.Empty;

        public List<SendExtendedTestDefParameters> ExtendedTestDefParameters = new List<SendExtendedTestDefParameters>();

        /// <summary>
        /// PodType is fixed here and decides which stored form Initialize accepts, the signature
        /// text, the action type code and which checklists are fetched. CaptureItemImages is copied
        /// from the options once; ValidatePhotos reads the option directly instead of this
        /// property.
        /// </summary>
        public PODController(Session session, ProofOfDelType podType, IImageLoader imageLoader)
        {
            this.Session = session;
            PodType = podType;
            podHelper = new PODHelper(session);
            contractHelper = new ContractHelper(session);
            workshopHelper = WorkshopLoadHelper.GetProductSpecificInstance(session);
            orderHelper = new OrderHelper(session);
            this.imageLoader = imageLoader;
            CaptureItemImages = Session.MobileSystemOptions.CaptureItemImages;
        }

        public event EventHandler FormStateChanged;
        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearch;
        public event EventHandler<ShowMessageEventArgs> ShowMessage;
        public event EventHandler ImagesChanged;
        public event EventHandler<PODButtonClickedArgs> CheckButtonClicked;
        public event EventHandler<PODButtonClickedArgs> ItemMemoBtnClicked;
        public event EventHandler<ItemUpdatedEventArgs> ItemUpdated;
        public PODFormState State { get; set; }
        public List<WorkshopSearchHelper.WorkshopSearchResult> WorkshopState { get; set; }
        public Session Session { get; set; }
        public ProofOfDelType PodType { get; set; }
        public bool CaptureItemImages { get; set; }

        /// <summary>
        /// Passed to the POD lookup together with the number in both Initialize and Search.
        /// </summary>
        [Collation("nocase")]
        public string SearchContNo { get; set; }

        /// <summary>
        /// When null, every contract and order item is loaded. Otherwise only items whose record id
        /// is in the array are loaded, and an empty-string entry turns the filter off.
        /// </summary>
        [Collation("nocase")]
        public string[] ItemFilter { get; set; }

        /// <summary>
        /// Restores the form saved by SaveState. The single PODFormState row is read first, and its
        /// child lists and parent documents are loaded only when its POD type matches this
        /// controller.
        /// </summary>
        public virtual void Initialize()
        {
            State = Session.DBApp.LoadSingle<PODFormState>();

            // A stored form for another POD type is replaced by a blank one, so a delivery form is
            // never reopened as a collection. Its images, items and checklists are not loaded.
            if (State.PODType != PodType)
            {
                State = new PODFormState();
            }
            else
            {
                // Images and items are stored in their own tables by SaveState, so they are
                // reattached to the loaded state here.
                State.Images = Session.DBApp.LoadAll<FormStateImage>();
                State.Items = Session.DBApp.LoadAll<PODFormStateItem>();

                // A PODNo above zero means a POD had been loaded when the state was saved. It is
                // fetched again with useOfflineData true, so no network call is needed to rebuild
                // it.
                if (State.PODNo > 0)
                {
                    State.ProofOfDel = GetProofOfDel(State.PODNo, PodType, SearchContNo, true);

                    // Unlike Search, this ignores the product type: contract PODs load a contract,
                    // workshop PODs a job, and any other order type falls through to an order.
                    if (State.ProofOfDel.OrderType == ProofOfDel.OrderTypeEnum.Contract)
                    {
                        State.Contract = contractHelper.GetContract(State.ProofOfDel, true);
                    }
                    else if (State.ProofOfDel.OrderType == ProofOfDel.OrderTypeEnum.Workshop)
                    {
                        State.WorksOrder = workshopHelper.GetJob(State.ProofOfDel.ContNo, true, true);
                    }
                    else
                    {
                        State.Order = orderHelper.GetOrder(State.ProofOfDel.ContNo, true);
                    }
                }

                // Distinct removes duplicates as defined by the checklist type's own equality
                // before the list is attached.
                var checklists = Session.DBApp.LoadAll<PODFormStateChecklist>().Distinct();
                State.Checklists = checklists.ToList();
            }

            // Raised on both paths so the view redraws even when the stored form was discarded.
            RaiseStateChanged();
        }

        /// <summary>
        /// Stamps the POD type and number that Initialize later checks, then writes the single form
        /// row and each child list. A form without a ProofOfDel keeps whatever PODNo it already
        /// had.
        /// </summary>
        public void SaveState()
        {
            State.PODType = PodType;

            if (State.ProofOfDel != null)
            {
                State.PODNo = State.ProofOfDel.DocNo;
            }

            Session.DBApp.FlushSingle(State);
            Session.DBApp.Flush(State.Items);
            Session.DBApp.Flush(State.Images);
            Session.DBApp.Flush(State.Checklists);
        }

        /// <summary>
        /// Replaces the form only in memory. The stored copy is unchanged until SaveState runs
        /// again.
        /// </summary>
        public void Reset()
        {
            State = new PODFormState();
            RaiseStateChanged();
        }

        /// <summary>
        /// Virtual hook for the POD lookup. The helper is always called with the controller's
        /// PodType and false as its last argument.
        /// </summary>
        protected virtual ProofOfDel GetProofOfDel(long docNo, ProofOfDelType type, string contNo, bool useOfflineData)
        {
            return podHelper.GetProofOfDel(docNo, PodType, contNo, useOfflineData, false);
        }

        /// <summary>
        /// Returns true only when the text parses as a POD number, the POD exists and its parent
        /// contract, order or job loads. Whatever the outcome, the resulting state is saved and
        /// FormStateChanged is raised, and a failure also opens the advanced search with the same
        /// text.
        /// </summary>
        public virtual bool Search(string searchText)
        {
            // The form is cleared before the lookup, so a failed search leaves an empty form, and
            // that empty form is what gets saved.
            State = new PODFormState();
            ProofOfDel proofOfDel = null;

            long podNo;

            // Text that is not a whole number skips the lookup. For "ABC", proofOfDel stays null,
            // result stays false, and the advanced search is raised with "ABC".
            if (long.TryParse(searchText, out podNo))
            {
                proofOfDel = GetProofOfDel(podNo, PodType, SearchContNo, false);
            }

            bool result = false;

            if (proofOfDel != null)
            {
                Contract contract = null;
                Order order = null;
                WorksOrder worksOrder = null;

                // The Corporate product always treats the POD as belonging to a contract, whatever
                // its OrderType says.
                if (Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate ||
                    proofOfDel.OrderType == ProofOfDel.OrderTypeEnum.Contract)
                {
                    contract = contractHelper.GetContract(proofOfDel, false);
                    result = contract != null;
                }
                else if (proofOfDel.OrderType == ProofOfDel.OrderTypeEnum.Order)
                {
                    order = orderHelper.GetOrder(proofOfDel.ContNo, false);
                    result = order != null;
                }
                else if (proofOfDel.OrderType == ProofOfDel.OrderTypeEnum.Workshop)
                {
                    worksOrder = workshopHelper.GetJob(proofOfDel.ContNo, false, true);
                    result = worksOrder != null;
                }

                // The state is only filled when the parent document was found; a POD whose parent
                // is missing counts as a failed search.
                if (result)
                {
                    State.ProofOfDel = proofOfDel;
                    State.Contract = contract;
                    State.Order = order;
                    State.WorksOrder = worksOrder;
                    State.PODNo = proofOfDel.DocNo;

                    // A POD that already carries a printed name has been signed, so the form opens
                    // read-only. This must run before LoadItems, because LoadItems(Contract) reads
                    // State.State to decide whether quantities may be edited.
                    if (string.IsNullOrEmpty(proofOfDel.PrintedName))
                    {
                        State.State = PODFormState.StateEnum.PODLoaded;
                    }
                    else
                    {
                        State.State = PODFormState.StateEnum.PODLoadedReadOnly;
                    }

                    // Each LoadItems overload appends its rows to State.Items.
                    if (contract != null)
                    {
                        LoadItems(contract);
                    }
                    else if (order != null)
                    {
                        LoadItems(order);
                    }
                    else if (worksOrder != null)
                    {
                        LoadItems(worksOrder);
                    }
                    else
                    {
                        State.Items = new List<PODFormStateItem>();
                    }

                    //The following will sort the accessory items in their respective parent machine group
                    if (Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Hire)
                    {
                        // The Hire product reorders the list so accessory items sit with their
                        // parent machine. This happens before SetItemGroups, because the group
                        // flags depend on which items are adjacent.
                        var accSorter = new AccessoryModelListSorter<PODFormStateItem>(State.Items);
                        var sortedAccItems = accSorter.Sort();

                        State.Items = sortedAccItems;
                    }

                    // Marks the first and last item of each run of items that share a contract
                    // number, for the view's grouping.
                    SetItemGroups();

                    // Office sessions add POD checklists, but only for contracts whose source is
                    // Inspire. The checklist definitions come from the server when online and from
                    // the local TestDefinition table when offline.
                    if (Session.IsOffice)
                    {
                        if (State.ProofOfDel.OrderType == ProofOfDel.OrderTypeEnum.Contract &&
                            contract?.Source == Contract.SourceEnum.Inspire)
                        {
                            if (Session.Online)
                            {
                                SearchforChecklistsOnline();
                            }
                            else
                            {
                                SearchforChecklistsOffline();
                            }
                        }

                        // Set-off and arrival times are prefilled from push messages only for
                        // deliveries and collections that were not opened from a journey.
                        if (Session.MobileSystemOptions.ShowSetOffAndArrive && !fromJourney)
                        {
                            if (PodType == ProofOfDel.ProofOfDelType.Delivery ||
                                PodType == ProofOfDel.ProofOfDelType.Collection)
                            {
                                CheckForPushMessageSetOffArrivedTimes();
                            }
                        }
                    }
                }
            }

            // Saving here means a later Initialize restores exactly what this search produced,
            // including an empty form after a failure.
            SaveState();
            RaiseStateChanged();

            // The advanced search is raised after the state change, so the view has already
            // cleared the old form.
            if (!result)
            {
                RaiseShowAdvancedSearch(searchText);
            }
            return result;
        }

        /// <summary>
        /// Fetches the job with the same flags Search uses and returns it, or null when no job is
        /// found.
        /// </summary>
        public WorksOrder ItemQuantityCheck(string jobNumber)
        {
            WorksOrder worksOrder = workshopHelper.GetJob(jobNumber, false, true);

            if (worksOrder != null)
            {
                return worksOrder;
            }

            return null;
        }

        /// <summary>
        /// Validate rejects the form while this is null, and SaveProofOfDel and SaveOrderAction
        /// send these bytes as transaction binaries.
        /// </summary>
        public void SetSignature(byte[] signature)
        {
            State.Signature = signature;
            RaiseStateChanged();
        }

        /// <summary>
        /// Returns false after Validate has shown the reason through ShowMessage. On success the
        /// transactions are queued by SaveProofOfDel; the form state itself is not saved or cleared
        /// here.
        /// </summary>
        public bool CommitProofOfDel()
        {
            if (!Validate())
            {
                return false;
            }

            SaveProofOfDel();
            return true;
        }

        /// <summary>
        /// An empty itemKey makes a generic photo. For a known item the memo becomes "Description -
        /// ItemNo", for example "Drill - 1234". An unknown key still stores the photo with that key
        /// but an empty memo.
        /// </summary>
        public void AddImage(string filename, string itemKey)
        {
            var memo = string.Empty;

            if (!string.IsNullOrEmpty(itemKey))
            {
                var item = State.Items.FirstOrDefault(x => x.Key == itemKey);

                if (item != null)
                {
                    memo = string.Format("{0} - {1}", item.Description, item.ItemNo);
                }
            }

            State.Images.Add(new FormStateImage { Filename = filename, ItemKey = itemKey, Memo = memo });
            RaiseImagesChanged();
        }

        /// <summary>
        /// Removes every image with the same Key. Only the list entry goes; the file itself is not
        /// touched here.
        /// </summary>
        public void DeleteImage(IFormStateImage image)
        {
            State.Images.RemoveAll(x => x.Key == image.Key);
            RaiseImagesChanged();
        }

        /// <summary>
        /// Unknown keys are ignored. The quantity is not checked against OriginalQuantity, so a
        /// line can be over-delivered; GetAmountAlreadyOverDelivered sums such excess.
        /// </summary>
        public void UpdateItemQuantity(string key, double quantity)
        {
            var item = State.Items.FirstOrDefault(x => x.Key == key);

            if (item != null)
            {
                item.DeliveredQuantity = quantity;
                RaiseItemUpdated(item);
            }
        }

        /// <summary>
        /// Each call adds one and wraps to zero once the value passes OriginalQuantity. With an
        /// original of 2 it goes 0, 1, 2, 0. With an original of 1.5 delivered 1.5, it goes 2.5 and
        /// wraps to 0, then 1, then 2, which wraps to 0 again.
        /// </summary>
        public void ToggleItemQuantity(string key)
        {
            var item = State.Items.FirstOrDefault(x => x.Key == key);

            if (item != null)
            {
                item.DeliveredQuantity++;

                if (item.DeliveredQuantity > item.OriginalQuantity)
                {
                    item.DeliveredQuantity = 0;
                }

                RaiseItemUpdated(item);
            }
        }

        /// <summary>
        /// Passes a check button click from an item row on to the subscribers, with the args
        /// unchanged.
        /// </summary>
        public void RaiseCheckBtnClicked(PODButtonClickedArgs args)
        {
            CheckButtonClicked?.Invoke(this, args);
        }

        /// <summary>
        /// Passes an item memo button click on to the subscribers, with the args unchanged.
        /// </summary>
        public void RaiseItemMemoBtnClicked(PODButtonClickedArgs args)
        {
            ItemMemoBtnClicked?.Invoke(this, args);
        }

        /// <summary>
        /// Picks the configured signature text for the POD type and fills the account placeholders
        /// from the contract, or from the order when there is no contract. With "Received for
        /// %ACCTNAME%" and account name "Smith Ltd", it returns "Received for Smith Ltd". Works
        /// orders leave the placeholders as they are.
        /// </summary>
        public string GetSignatureText()
        {
            var text = string.Empty;

            switch (PodType)
            {
                case ProofOfDel.ProofOfDelType.Delivery:
                    text = Session.MobileSystemOptions.DeliverySignatureText;
                    break;
                case ProofOfDel.ProofOfDelType.Collection:
                    text = Session.MobileSystemOptions.CollectionSignatureText;
                    break;
                case ProofOfDel.ProofOfDelType.Exchange:
                    text = Session.MobileSystemOptions.ExchangeSignatureText;
                    break;
            }

            // A missing option text becomes empty, so the Replace calls below have a string to
            // work on.
            if (text == null)
            {
                text = string.Empty;
            }

            if (State.Contract != null)
            {
                text = text.Replace("%ACCTNO%", State.Contract.Acct);
                text = text.Replace("%ACCTNAME%", State.Contract.AcctName);
            }
            else if (State.Order != null)
            {
                text = text.Replace("%ACCTNO%", State.Order.Acct);
                text = text.Replace("%ACCTNAME%", State.Order.AcctName);
            }

            return text;
        }

        /// <summary>
        /// Returns the items that are being delivered and need photos. A line with zero delivered
        /// quantity needs no photos, even when RequiredImageCount is set.
        /// </summary>
        public List<PODFormStateItem> GetFourPhotoItems()
        {
            return State.Items.Where(x => x.DeliveredQuantity > 0 && x.RequiredImageCount > 0).ToList();
        }

        /// <summary>
        /// Returns a new list of the photos that are not attached to any item.
        /// </summary>
        public IEnumerable<IFormStateImage> GetGenericImages()
        {
            return State.Images.Where(x => string.IsNullOrEmpty(x.ItemKey)).ToList();
        }

        //This check will determine whether or not we can get a signature
        public bool CheckSignatureAllowed()
        {
            return ValidatePhotos();
        }

        /// <summary>
        /// Takes a JSON array of item keys, for example ["k1","k2"], and replaces each matching
        /// form item with the copy stored in the app database. An ArgumentException is thrown when
        /// a key is not in the form or has no stored row; keys handled before that point stay
        /// replaced.
        /// </summary>
        public void ProcessPartialDelivery(string itemKeyListJSON)
        {
            var selectedItemKeyList = JsonConvert.DeserializeObject<List<string>>(itemKeyListJSON);

            foreach (var key in selectedItemKeyList)
            {
                var item = Session.DBApp.LoadSingle<PODFormStateItem>(key);

                var IndexOfItemToReplace = State.Items.FindIndex(a => a.Key == key);

                if (IndexOfItemToReplace == -1)
                {
                    throw new ArgumentException("InvalidKey - State.Items");
                }

                // The stored row replaces the in-memory item at the same position, so the list
                // order is kept.
                State.Items[IndexOfItemToReplace] = item ?? throw new ArgumentException("InvalidKey - database");
            }

            // Only ImagesChanged is raised here, not FormStateChanged or ItemUpdated.
            RaiseImagesChanged();
        }

        /// <summary>
        /// Commits each added item against the form's contract, which is reloaded for every item,
        /// and saves the item locally. Search then runs again with the POD number, rebuilding the
        /// whole form, saving it, and raising the advanced search if the reload fails.
        /// </summary>
        public void AddNewFuelItems(List<AppBusinessServices.Allocations.AddItem.AddedItem> newlyAddedItems)
        {
            foreach (var item in newlyAddedItems)
            {
                var contract = contractHelper.GetContract(State.ContNo, true);

                contractHelper.CommitAddItem(contract, item, string.Empty, State.PODNo.ToString());

                Session.DBApp.Save(item);
            }

            Search(State.PodNoString);
        }

        /// <summary>
        /// Checks, in this order: photos, unfinished checklists (office only), printed name, test
        /// results, signature, then the Corporate custom checkbox. The first failure shows one
        /// error message and stops, so the user fixes one problem at a time.
        /// </summary>
        bool Validate()
        {
            if (!ValidatePhotos())
            {
                return false;
            }

            if (Session.IsOffice && CheckForIncompleteChecklists())
            {
                RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Error, string.Empty,
                    Strings.AllChecklistsmustbecompleted));
                return false;
            }


            if (string.IsNullOrWhiteSpace(State.PrintedName))
            {
                RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Error, string.Empty,
                    string.Format(Strings.EntityRequired, Strings.PrintedName)));
                return false;
            }

            // Every item that carries a test code needs a test status that is not empty and not
            // "0". A status of "0" fails just like a missing one.
            var testItems = State.Items.Where(x => !string.IsNullOrEmpty(x.TestCode)).ToList();

            if (testItems.Any())
            {
                var validTestResults = testItems.All(x => !string.IsNullOrEmpty(x.TestStatus) && x.TestStatus != "0");

                if (!validTestResults)
                {
                    RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Error, string.Empty,
                        string.Format(Strings.EntityRequired, Strings.TestCodes)));
                    return false;
                }
            }


            if (State.Signature == null)
            {
                RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Error, string.Empty,
                    string.Format(Strings.EntityRequired, Strings.Signature)));
                return false;
            }

            // The custom checkbox is only required when its label option is set and the product is
            // Corporate.
            if (!string.IsNullOrEmpty(Session.MobileSystemOptions.CustomCheckBox1) &&
                Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate &&
                !State.CustomCheckbox1)
            {
                RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Error, string.Empty,
                    string.Format(Strings.CustomCheckBox1NotChecked, Session.MobileSystemOptions.CustomCheckBox1)));
                return false;
            }

            return true;
        }

        /// <summary>
        /// When item image capture is on, each delivered item needing photos must have at least
        /// RequiredImageCount images with its key. An item needing 4 photos that has 3 fails, and
        /// only the first failing item is reported.
        /// </summary>
        bool ValidatePhotos()
        {
            if (Session.MobileSystemOptions.CaptureItemImages)
            {
                foreach (var item in GetFourPhotoItems())
                {
                    if (State.Images.Count(x => x.ItemKey == item.Key) < item.RequiredImageCount)
                    {
                        RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Error,
                            string.Empty,
                            Strings.PhotosRequired));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Public so views and subclasses can ask for a redraw after changing State directly.
        /// </summary>
        public void RaiseStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        void RaiseShowMessage(ShowMessageEventArgs args)
        {
            ShowMessage?.Invoke(this, args);
        }

        /// <summary>
        /// For a contract, Corporate sessions get the delivery email. Other products get the
        /// ordered-by email only when UseOrderedByAsEmailDefault is on, and otherwise an empty
        /// string. Orders and works orders always return their ordered-by email.
        /// </summary>
        public string GetOrdByEmailAddress()
        {
            if (State.Contract != null)
            {
                if (Session.IsCorporate)
                {
                    return State.Contract.DelEmail;
                }

                if (!Session.MobileSystemOptions.UseOrderedByAsEmailDefault)
                {
                    return string.Empty;
                }

                return State.Contract.OrdByEmail;
            }

            if (State.Order != null)
            {
                return State.Order.OrdByEmail;
            }

            if (State.WorksOrder != null)
            {
                return State.WorksOrder.OrdByEmail;
            }

            return string.Empty;
        }

        /// <summary>
        /// Only contracts supply an address here, and only when UseDelEmailAsDefault is on.
        /// </summary>
        public string GetDelEmailAddress()
        {
            if (State.Contract != null)
            {
                if (!Session.MobileSystemOptions.UseDelEmailAsDefault)
                {
                    return string.Empty;
                }

                return State.Contract.DelEmail;
            }

            // Order and WorksOrder do not have a "Delivery Email Property"
            return string.Empty;
        }

        /// <summary>
        /// Holds the last email found by SearchForAddressLines and keeps it between calls.
        /// </summary>
        public string email = string.Empty;

        /// <summary>
        /// When online, the email of the first address line returned becomes the stored value. When
        /// offline, or when nothing comes back, the previous value is returned unchanged, which
        /// starts as empty.
        /// </summary>
        public string SearchForAddressLines(string acct)
        {
            if (Session.Online)
            {
                var result = SearchAddressLines(acct);

                if (result != null && result.Count > 0)
                {
                    email = result[0].Email ?? string.Empty;
                }
            }

            return email;
        }

        /// <summary>
        /// Runs a server search for the customer's address lines at the session depot. A failed
        /// transaction gives an empty list, never null.
        /// </summary>
        public List<CustomerAddressLinesSearchResult> SearchAddressLines(string searchText)
        {
            List<CustomerAddressLinesSearchResult> list = null;

            var parameters = new TextSearchParameter {SearchText = searchText, DepotCode = Session.Depot};
            var result = Session.ExecuteTransaction(TransactionType.SearchCustomerAddressLines, parameters);

            if (result.Success)
            {
                list = JsonConvert.DeserializeObject<List<CustomerAddressLinesSearchResult>>(result.DataString);
            }

            return list ?? new List<CustomerAddressLinesSearchResult>();
        }

        /// <summary>
        /// Copies the form's name, notes and signature into the POD, saves it to the data database,
        /// and then queues transactions in this order: POD send, POD images (Hire only), one per
        /// item, on-hire confirmation (office deliveries when enabled), and finally the action with
        /// its images.
        /// </summary>
        void SaveProofOfDel()
        {
            State.ProofOfDel.PrintedName = State.PrintedName;
            State.ProofOfDel.Notes = State.Notes;
            State.ProofOfDel.Signature = State.Signature;
            Session.DBData.Save(State.ProofOfDel);

            var tran = new Transaction(TransactionType.ProofOfDeliverySend)
            {
                Binary = State.ProofOfDel.Signature
            };
            tran.Parameters.Add(ParameterType.OrderNumber, State.ProofOfDel.DocNo);
            tran.Parameters.Add(ParameterType.Depot, State.ProofOfDel.Depot);
            tran.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
            tran.Parameters.Add(ParameterType.ContractNumber, State.ProofOfDel.ContNo);
            // The POD type travels as its numeric value turned into a string.
            tran.Parameters.Add(ParameterType.OrderStatus, Convert.ToInt16(State.ProofOfDel.Type).ToString());
            tran.Parameters.Add(ParameterType.MobileId, Session.DeviceId);
            tran.Parameters.Add(ParameterType.PrintedName, State.ProofOfDel.PrintedName);
            tran.Parameters.Add(ParameterType.Notes, State.ProofOfDel.Notes);
            // Sent as text in the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss) with invariant
            // culture, so the device's locale does not change the format.
            tran.Parameters.Add(ParameterType.ActionDateTime, DateTime.Now.ToString("s", System.Globalization.CultureInfo.InvariantCulture));

            // Coordinates are added only when capture is switched on and the device currently has
            // a location fix.
            if (Session.MobileSystemOptions.CaptureSignatureLocations && Session.Location.HasLocation)
            {
                tran.Parameters.Add(ParameterType.PODLocationCaptureCompleted, true);
                tran.Parameters.Add(ParameterType.PODLocationLatitude, Session.Location.Latitude);
                tran.Parameters.Add(ParameterType.PODLocationLcongitude, Session.Location.Longitude);
            }

            if (Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate)
            {
                tran.Parameters.Add(ParameterType.CustomCheckBox1, State.CustomCheckbox1);
            }

            Session.SaveTransaction(tran);

            // Only the Hire product sends separate POD image transactions. Every product still
            // sends the photos as action images through SaveActions.
            if (Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Hire)
            {
                foreach (var image in State.Images)
                {
                    SaveProofOfDelImage(State.ProofOfDel, image);
                }
            }

            foreach (var item in State.Items)
            {
                SaveProofOfDelItem(item);
            }

            // Office deliveries can confirm their contract lines on hire straight from the device
            // when that option is on.
            if (Session.MobileSystemOptions.ConfirmContractOnHireFromMobile && Session.IsOffice &&
                PodType == ProofOfDel.ProofOfDelType.Delivery)
            {
                CreateOnHireItemCall();
            }

            SaveActions();
        }
        /// <summary>
        /// Sends the record id of every form item, including lines with zero delivered quantity.
        /// </summary>
        void CreateOnHireItemCall()
        {
            var parameters = new ConfirmItemsOnHireParameters
            {
                Depot = Session.Depot,
                Username = Session.Userlicence.Username,
                CIRecIds = State.Items.Select(a => a.ContItemRecId).ToList()
            };
            Session.SaveTransaction(TransactionType.ConfirmItemsOnHire, parameters);
        }

        /// <summary>
        /// Skips the image when the loader returns no data. Otherwise it stores a local
        /// ProofOfDelImage row that links the file to the POD's Id, and queues the bytes with the
        /// POD number, depot and type.
        /// </summary>
        void SaveProofOfDelImage(ProofOfDel pod, FormStateImage image)
        {
            var imageData = imageLoader.LoadImage(image.Filename, false);

            if (imageData != null)
            {
                var podImage = new ProofOfDelImage();
                podImage.ProofOfDelId = pod.Id;
                podImage.Filename = image.Filename;
                Session.DBData.Save(podImage);

                var tran = new Transaction(TransactionType.ProofOfDeliveryImage);
                tran.Parameters.Add(ParameterType.OrderNumber, pod.DocNo);
                tran.Parameters.Add(ParameterType.Depot, pod.Depot);
                // Here the POD type is sent as an int, while the POD send transaction sends it as
                // a string.
                tran.Parameters.Add(ParameterType.OrderStatus, (int) pod.Type);
                tran.Binary = imageData;
                Session.SaveTransaction(tran);
            }
        }

        /// <summary>
        /// Items without an item number are skipped. Editable items send a PODItem transaction:
        /// Corporate uses a legacy Transaction with parameters, other products a
        /// SavePODItemParameters object. Items that cannot be edited only send something for
        /// collections with the NotCounted option on.
        /// </summary>
        protected virtual void SaveProofOfDelItem(PODFormStateItem item)
        {
            if (item == null || string.IsNullOrEmpty(item.ItemNo))
            {
                return;
            }

            if (item.AllowQuantityEdit)
            {
                Transaction tran;

                if (Session.IsCorporate)
                {
                    tran = new Transaction(TransactionType.PODItem);
                    tran.Parameters.Add(ParameterType.RecordId, item.ContItemRecId);
                    tran.Parameters.Add(ParameterType.Quantity, item.DeliveredQuantity);
                    tran.Parameters.Add(ParameterType.DamagedQuantity, item.DamagedQuantity);
                    tran.Parameters.Add(ParameterType.ItemNumber, item.ItemNo);
                    tran.Parameters.Add(ParameterType.ContractNumber, item.ContNo);
                    tran.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
                    tran.Parameters.Add(ParameterType.NotUsedQty, item.UnwantedQuantity);
                    tran.Parameters.Add(ParameterType.OriginalQuantity, item.OriginalQuantity);
                    tran.Parameters.Add(ParameterType.OverrideStockCheck, item.Override);
                    Session.SaveTransaction(tran);
                    return;
                }

                // UpdateAndRemoveItemsOnContractOption is set only for office sessions with
                // UpdateDeliveredQuantities on. PODNo comes from the form state, not from the
                // item.
                var itemParams = new SavePODItemParameters
                {
                    ItemNo = item.ItemNo,
                    ContractNumber = item.ContNo,
                    OriginalQuantity = item.OriginalQuantity,
                    OverrideStockCheck = item.Override,
                    DamageQuantity = item.DamagedQuantity,
                    Quantity = item.DeliveredQuantity,
                    Recid = item.ContItemRecId,
                    UnwantedQuantity = item.UnwantedQuantity,
                    Username = Session.Userlicence.Username,
                    Depot = Session.Depot,
                    UpdateAndRemoveItemsOnContractOption =
                        Session.MobileSystemOptions.UpdateDeliveredQuantities && Session.IsOffice,
                    ParentContItemRecId = item.ParentContItemRecId,
                    PODNo = State.PODNo.ToString()
                };

                Session.SaveTransaction(TransactionType.PODItem, itemParams);
            }
            else if (State.PODType == ProofOfDel.ProofOfDelType.Collection && Session.MobileSystemOptions.NotCounted)
            {
                // The NotCounted flag travels as 1 or 0, and the collected quantity is converted
                // to decimal.
                var collectionNotCountedParameters = new CollectionNotCountedParameters
                {
                    NotCounted = item.NotCounted ? 1 : 0,
                    ContItemsRecId = item.ContItemRecId,
                    MobileColQTY = item.CollectedQuantity.ConvertToDecimal()
                };

                Session.SaveTransaction(TransactionType.CollectionNotCounted, collectionNotCountedParameters);
            }
        }

        /// <summary>
        /// Virtual so subclasses can send different actions. The default sends one order action
        /// without preserving images.
        /// </summary>
        protected virtual void SaveActions()
        {
            SaveOrderAction(false);
        }

        /// <summary>
        /// Sends the signature as the action's binary, attached to the loaded contract, job or
        /// order by contract number. A new mobile record id is generated and stored in State, and
        /// the action images are then sent under the same id, which links them to this action.
        /// </summary>
        protected void SaveOrderAction(bool preserveImages)
        {
            var tran = new Transaction(TransactionType.ActionSend)
            {
                Binary = State.Signature
            };

            tran.Parameters.Add(ParameterType.ParentType, GetActionParentType());
            tran.Parameters.Add(ParameterType.ParentId, State.ContNo);

            // Must run before both PopulateActions and SaveActionImages, because both use this id.
            State.MobileRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
            PopulateActions(tran, State.MobileRecId);

            Session.SaveTransaction(tran);

            SaveActionImages(State.MobileRecId, preserveImages);
        }

        /// <summary>
        /// Adds the shared action fields. The action date and commit date are both the current
        /// time, and ParentMobileId is the POD number.
        /// </summary>
        protected void PopulateActions(Transaction tran, string mobileRecId)
        {
            tran.Parameters.Add(ParameterType.ActionDateTime, DateTime.Now);
            tran.Parameters.Add(ParameterType.ActionType, GetActionType());
            tran.Parameters.Add(ParameterType.PrintedName, State.PrintedName);
            tran.Parameters.Add(ParameterType.Notes, State.Notes);
            tran.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
            tran.Parameters.Add(ParameterType.MobileId, Session.DeviceId);
            tran.Parameters.Add(ParameterType.StartDate, State.StartDate);
            tran.Parameters.Add(ParameterType.CommitDate, DateTime.Now);
            tran.Parameters.Add(ParameterType.MobileRecId, mobileRecId);
            tran.Parameters.Add(ParameterType.ParentMobileId, State.PODNo.ToString());
            tran.Parameters.Add(ParameterType.SignatureCaptureCompleted, true);
            if (Session.MobileSystemOptions.CaptureSignatureLocations && Session.Location.HasLocation)
            {
                tran.Parameters.Add(ParameterType.PODLocationCaptureCompleted, true);
                tran.Parameters.Add(ParameterType.PODLocationLatitude, Session.Location.Latitude);
                tran.Parameters.Add(ParameterType.PODLocationLcongitude, Session.Location.Longitude);
            }

            // This matches the condition under which Search fills the set-off and arrival times,
            // so the same forms that captured them send them.
            if(Session.IsOffice && Session.MobileSystemOptions.ShowSetOffAndArrive && !fromJourney)
            {
                if (State.PODType == ProofOfDel.ProofOfDelType.Delivery ||
                    State.PODType == ProofOfDel.ProofOfDelType.Collection)
                {
                    tran.Parameters.Add(ParameterType.SetOffTime, State.SetOffTime);
                    tran.Parameters.Add(ParameterType.ArrivedTime, State.ArrivedTime);
                }
            }
        }

        /// <summary>
        /// Sends each photo that loads as an ActionImage transaction under mobileRecId. When the
        /// parent action is linked to a journey, or the PreserveImages option is on, the loader is
        /// asked with false; otherwise with true.
        /// </summary>
        protected void SaveActionImages(string mobileRecId, bool isParentActionLinkedToJourney)
        {
            foreach (var photo in State.Images)
            {
                var preserveImage = isParentActionLinkedToJourney || Session.MobileSystemOptions.PreserveImages;
                var imageData = imageLoader.LoadImage(photo.Filename, !preserveImage);

                if (imageData != null)
                {
                    var tran = new Transaction(TransactionType.ActionImage)
                    {
                        Binary = imageData
                    };
                    tran.Parameters.Add(ParameterType.ParentType, (int) ActionParentType.POD);
                    // The parent id stays empty; the image is tied to its action through
                    // MobileRecId instead.
                    tran.Parameters.Add(ParameterType.ParentId, string.Empty);
                    tran.Parameters.Add(ParameterType.Notes, photo.Memo);
                    tran.Parameters.Add(ParameterType.MobileRecId, mobileRecId);

                    // An order line record id is added only when a form item's Key equals the
                    // photo's ItemKey.
                    if (!string.IsNullOrEmpty(photo.Key))
                    {
                        var item = State.Items.FirstOrDefault(x => x.Key == photo.ItemKey);

                        if (item != null)
                        {
                            tran.Parameters.Add(ParameterType.OrderLineRecId, item.ContItemRecId);
                        }
                    }

                    Session.SaveTransaction(tran);
                }
            }
        }

        /// <summary>
        /// Maps PodType to this class's PODType codes. Any type other than Collection or Exchange
        /// is sent as Delivery.
        /// </summary>
        private int GetActionType()
        {
            switch (PodType)
            {
                case ProofOfDel.ProofOfDelType.Collection:
                    return (int) PODType.Collection;
                case ProofOfDel.ProofOfDelType.Exchange:
                    return (int) PODType.Exchange;
                default:
                    return (int) PODType.Delivery;
            }
        }

        /// <summary>
        /// Precedence is contract, then job, then order. When nothing is loaded, Order is returned.
        /// </summary>
        private int GetActionParentType()
        {
            if (State.Contract != null)
            {
                return (int) ActionParentType.Contract;
            }

            if (State.WorksOrder != null)
            {
                return (int) ActionParentType.Workshop;
            }

            return (int) ActionParentType.Order;
        }

        /// <summary>
        /// Tells subscribers that State.Images changed.
        /// </summary>
        void RaiseImagesChanged()
        {
            if (ImagesChanged != null)
            {
                ImagesChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Asks the view to open the advanced search with the POD filter and the failed search
        /// text.
        /// </summary>
        void RaiseShowAdvancedSearch(string searchText)
        {
            if (ShowAdvancedSearch != null)
            {
                ShowAdvancedSearch(this, new ShowAdvancedSearchEventArgs
                {
                    SearchFilter = (int) SearchFilterType.ProofOfDelivery,
                    SearchText = searchText
                });
            }
        }

        /// <summary>
        /// Public so views can report an item change they made themselves.
        /// </summary>
        public void RaiseItemUpdated(PODFormStateItem item)
        {
            if (ItemUpdated != null)
            {
                ItemUpdated(this, new ItemUpdatedEventArgs(item));
            }
        }

        /// <summary>
        /// Carries the changed form item to ItemUpdated subscribers.
        /// </summary>
        public class ItemUpdatedEventArgs : EventArgs
        {
            public ItemUpdatedEventArgs(PODFormStateItem item)
            {
                Item = item;
            }

            public PODFormStateItem Item { get; set; }
        }

        /// <summary>
        /// Key identifies the form item whose button was clicked.
        /// </summary>
        public class PODButtonClickedArgs : EventArgs
        {
            public string Key { get; set; }
        }

        /// <summary>
        /// Numeric action type codes that GetActionType sends with each action.
        /// </summary>
        enum PODType
        {
            Collection = 4,
            Exchange = 5,
            Delivery = 6
        }

        /// <summary>
        /// Builds form items from every contract returned by LoadChildContracts. With ItemFilter
        /// ["R1"], item R1 is loaded, an item whose parent id is R1 is loaded because any item with
        /// a non-empty parent id is kept, and an unrelated item R3 with no parent is skipped.
        /// </summary>
        void LoadItems(Contract parentContract)
        {
            var contracts = contractHelper.LoadChildContracts(parentContract);

            foreach (var contract in contracts)
            {
                foreach (var item in contract.Items)
                {
                    var shouldAddItem = true;

                    if (ItemFilter != null)
                    {
                        shouldAddItem = ItemFilter.Any(a => a == string.Empty) || ItemFilter.Contains(item.InspRECID);
                        if (item.InspPARITEM != string.Empty)
                        {
                            shouldAddItem = true;
                        }
                    }

                    if (shouldAddItem)
                    {
                        // Office sessions that confirm delivery quantities start from the quantity
                        // already entered on mobile; all others start from the contract quantity.
                        var postItem = new PODFormStateItem
                        {
                            ContNo = contract.ContNo,
                            ProjectGroupName = contract.ProjectGroupName,
                            ItemNo = item.ItemNo,
                            ParentContItemRecId = item.InspPARITEM,
                            Description = item.Description,
                            OriginalQuantity = item.Qty,
                            DeliveredQuantity = Session.IsOffice && Session.MobileSystemOptions.ConfirmDeliveryQuantities
                                ? item.MobileDelQty
                                : item.Qty,
                            Type = CommonStringLocator.TypeName(item),
                            IsXHire = item.Type == ContractItem.TypeEnum.Hire,
                            ContItemRecId = item.InspRECID,
                            Unique = item.Unique,
                            RequiredImageCount = (double) item.MobileImages,
                            SubGrp = item.SubGroup,
                            Checked = item.DefectChecked,
                            HasDefectChecks = item.HasDefectChecks,
                            Memo = item.Memo,
                            RowOrder = item.RowOrder,
                            TestCode = item.TestCode,
                            TestStatus = item.TestStatus,
                            TestCertNo = item.TestCertNo
                        };

                        // Quantities can only be edited on deliveries that are not read-only. This
                        // relies on Search setting State.State before calling this.
                        if (PodType == ProofOfDel.ProofOfDelType.Delivery &&
                            State.State != PODFormState.StateEnum.PODLoadedReadOnly)
                        {
                            postItem.AllowQuantityEdit = true;
                        }

                        // Collections and exchanges always start with the full contract quantity,
                        // whatever was set above.
                        if (PodType != ProofOfDel.ProofOfDelType.Delivery)
                        {
                            postItem.DeliveredQuantity = item.Qty;
                        }

                        State.Items.Add(postItem);
                    }
                }
            }
        }

        /// <summary>
        /// Same filter as for contracts, but without the parent-item exception. AllowQuantityEdit
        /// is not set here, and delivered quantity always starts at the ordered quantity.
        /// </summary>
        void LoadItems(Order order)
        {
            foreach (var item in order.Items)
            {
                var shouldAddItem = true;

                if (ItemFilter != null)
                {
                    shouldAddItem = ItemFilter.Any(a => a == string.Empty) || ItemFilter.Contains(item.InspRecId);
                }

                if (shouldAddItem)
                {
                    var postItem = new PODFormStateItem
                    {
                        ContNo = order.OrderNo,
                        ProjectGroupName = string.Empty,
                        ItemNo = item.ItemNo,
                        Description = item.Description,
                        OriginalQuantity = item.Quantity,
                        DeliveredQuantity = item.Quantity,
                        Type = CommonStringLocator.TypeName(item),
                        IsXHire = item.Type == OrderItem.ItemType.Hire,
                        ContItemRecId = item.InspRecId,
                        ParentContItemRecId = item.InspParItem,
                        Unique = item.Unique,
                        RequiredImageCount = (double) item.RequiredImageCount,
                        SubGrp = item.SubGroup,
                        Memo = item.Memo
                    };

                    State.Items.Add(postItem);
                }
            }
        }

        /// <summary>
        /// Ignores ItemFilter and keeps only items tied to the current JourneyId. Empty journey ids
        /// never match, so when JourneyId is null or empty no item is loaded.
        /// </summary>
        public void LoadItems(WorksOrder order)
        {
            foreach (var item in order.Items)
            {
                var shouldAddItem = false;

                if (((item.CollectionJourneyID != null && !string.IsNullOrEmpty(item.CollectionJourneyID) && item.CollectionJourneyID == JourneyId) ||
                    (item.DeliveryJourneyID != null && !string.IsNullOrEmpty(item.DeliveryJourneyID) && item.DeliveryJourneyID == JourneyId)))
                {
                    shouldAddItem = true;
                }

                if (shouldAddItem)
                {
                    var postItem = new PODFormStateItem
                    {
                        ContNo = order.JobNo,
                        ProjectGroupName = string.Empty,
                        ItemNo = item.ItemNo,
                        Description = item.Description,
                        OriginalQuantity = item.Qty,
                        DeliveredQuantity = item.Qty,
                        Type = CommonStringLocator.TypeName(item),
                        IsXHire = item.Type == WorksOrderItem.TypeEnum.Hire,
                        ContItemRecId = item.InspRECID,
                        ParentContItemRecId = item.InspPARITEM,
                        Unique = item.Unique,
                        RequiredImageCount = (double) item.MobileImages,
                        SubGrp = item.SubGrp,
                        Memo = item.Memo,
                    };

                    State.Items.Add(postItem);
                }
            }
        }

        /// <summary>
        /// Flags the start and end of each run of adjacent items with the same ContNo. For ContNo
        /// A, A, B, the first item is first in its group, the second is last, and the third is
        /// both. Flags are only ever set to true here.
        /// </summary>
        void SetItemGroups()
        {
            for (var i = 0; i < State.Items.Count; i++)
            {
                var item = State.Items[i];
                PODFormStateItem prevItem = null;
                PODFormStateItem nextItem = null;

                if (i > 0)
                {
                    prevItem = State.Items[i - 1];
                }

                if (i < State.Items.Count - 1)
                {
                    nextItem = State.Items[i + 1];
                }

                if (prevItem == null || item.ContNo != prevItem.ContNo)
                {
                    item.FirstInGroup = true;
                }

                if (nextItem == null || item.ContNo != nextItem.ContNo)
                {
                    item.LastInGroup = true;
                }
            }
        }

        /// <summary>
        /// Hire only. Queues a note on the POD stating the journey change was abandoned, followed
        /// by the username. The note type and search id codes are passed as they stand.
        /// </summary>
        public void CreateAbandonedNotes()
        {
            if (Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Hire)
            {
                var tran = new Transaction(TransactionType.Notes);
                tran.Parameters.Add(ParameterType.NoteType, 9011);
                tran.Parameters.Add(ParameterType.NoteParentId, State.PodNoString);
                tran.Parameters.Add(ParameterType.NoteText,
                    Strings.JourneyChangeAbandoned + Session.Userlicence.Username);
                tran.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
                tran.Parameters.Add(ParameterType.NoteSearchId, "8");
                Session.SaveTransaction(tran);
            }
        }

        /// <summary>
        /// Adds up the excess over the original quantity for every line with this item number.
        /// Lines of 5 delivered against 3 and 2 against 2 give 2.
        /// </summary>
        public double GetAmountAlreadyOverDelivered(string itemno)
        {
            var state = State.Items.Where(a => a.ItemNo == itemno && a.DeliveredQuantity > a.OriginalQuantity);
            double alreadyOverDelivered = 0;

            foreach (var a in state)
            {
                alreadyOverDelivered += (a.DeliveredQuantity - a.OriginalQuantity);
            }

            return alreadyOverDelivered;
        }

        /// <summary>
        /// Marks a checklist as passed when a local test result refers to its key, or when it had
        /// already passed. A passed checklist is never set back to failed.
        /// </summary>
        public void RefreshChecklistResults()
        {
            foreach (var podChecklist in State.Checklists)
            {
                if (!podChecklist.Passed)
                {
                    if (CheckForPassedChecklist(podChecklist.Key) || podChecklist.AlreadyPassed)
                    {
                        podChecklist.Passed = true;
                    }
                }
            }
        }

        /// <summary>
        /// True when any stored TestResult carries this checklist's form state key.
        /// </summary>
        bool CheckForPassedChecklist(string podFormStateChecklistKey)
        {
            return Session.DBData.GetTable<TestResult>()
                .Where(x => x.JobWizardFormStateKey == podFormStateChecklistKey).Any();
        }

        /// <summary>
        /// True when any checklist has not passed. An empty list counts as complete.
        /// </summary>
        bool CheckForIncompleteChecklists()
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
        /// Returns the live list, not a copy, so changes made by the caller show up in State.
        /// </summary>
        public List<PODFormStateChecklist> GetVisibleChecklists()
        {
            return State.Checklists;
        }

        /// <summary>
        /// Only the first checklist with this POD number gets the id; an unknown number does
        /// nothing.
        /// </summary>
        public void UpdateMobileRecId(string mobileRecID, long podNo)
        {
            var pcl = State.Checklists.Where(a => a.PODNo == podNo).FirstOrDefault();
            if (pcl == null)
            {
                return;
            }
            pcl.MobileRecId = mobileRecID;
        }

        /// <summary>
        /// Asks the server for non-mandatory checklists for this POD type; an exchange asks for
        /// nothing. Each returned definition is added as a form checklist, and it is pre-marked
        /// passed when the server already has a completed checklist with the same code. The first
        /// form item's number and hire flag are used for every checklist.
        /// </summary>
        void SearchforChecklistsOnline()
        {
            var parameters = new Transaction(TransactionType.TestDefinition);
            parameters.Parameters.Add(ParameterType.SearchText, string.Empty);
            parameters.Parameters.Add(ParameterType.LanguageId,
                Session.SystemOptions.UseMultiLanguageItemDescriptions ? Session.Userlicence.LanguageId : string.Empty);
            parameters.Parameters.Add(ParameterType.IncludeMandatoryInspections, false);

            if (PodType == ProofOfDel.ProofOfDelType.Delivery)
            {
                parameters.Parameters.Add(ParameterType.DeliveryChecklist, true);
                parameters.Parameters.Add(ParameterType.CollectionChecklist, false);
            }
            else if (PodType == ProofOfDel.ProofOfDelType.Collection)
            {
                parameters.Parameters.Add(ParameterType.DeliveryChecklist, false);
                parameters.Parameters.Add(ParameterType.CollectionChecklist, true);
            }
            else
            {
                return;
            }

            var result = Session.ExecuteTransaction(parameters);

            if (result.Success)
            {
                // Another server call; GetCompleteChecklists throws if it fails, which ends the
                // whole search.
                var existingCompleteChecklists = GetCompleteChecklists();
                var checklists = result.Data.Tables[Common.Constants.TableNames.TestDef];

                if (checklists.Rows.Count > 0)
                {
                    foreach (DataRow dr in checklists.Rows)
                    {
                        var existing =
                            existingCompleteChecklists.SingleOrDefault(
                                a => a.CODE == Convert.ToString(dr["CODE"]));

                        State.Checklists.Add(new PODFormStateChecklist(
                            State.PODNo, State.ContNo, State.Items[0].ItemNo,
                            Convert.ToString(dr["CODE"]), Convert.ToString(dr["TITLE"]), existing != null ? existing.PASSED : false,
                            existing != null ? existing.PASSED : false, PodType, State.Items[0].IsXHire));

                    }

                }
            }
        }

        /// <summary>
        /// Offline version of the checklist lookup against the local definitions table. Up to 100
        /// definitions are added, and none starts as passed because completion cannot be checked
        /// offline.
        /// </summary>
        void SearchforChecklistsOffline()
        {
            var loadSQL = Session.DBData.GetTable<TestDefinition>().Where(x => x.MandatoryInspection == false);

            var deliveryChecklist = PodType == ProofOfDel.ProofOfDelType.Delivery;
            var collectionChecklist = PodType == ProofOfDel.ProofOfDelType.Collection;
            IEnumerable<TestDefinition> checklists;

            // Only the flag that matches the POD type is filtered on; an exchange adds no
            // checklists, as on the online path.
            if (deliveryChecklist)
            {
                checklists = loadSQL.Where(x => x.MobileDel == deliveryChecklist);
            }
            else if (collectionChecklist)
            {
                checklists = loadSQL.Where(x => x.MobileColl == collectionChecklist);
            }
            else
            {
                return;
            }

            // Caps how many checklists one POD can receive from the local table.
            foreach (var checklist in checklists.Take(100))
            {
                var code = checklist.Code;
                var title = checklist.Title;

                State.Checklists.Add(new PODFormStateChecklist(
                    State.PODNo, State.ContNo, State.Items[0].ItemNo,
                    code, title, false,
                    false, PodType, State.Items[0].IsXHire));
            }
        }

        /// <summary>
        /// Fetches the checklists already completed on the server for this contract and POD. It
        /// throws a plain Exception when the transaction fails, and marks every returned entry as
        /// passed.
        /// </summary>
        public List<CompleteChecklist> GetCompleteChecklists()
        {
            var parameters = new CompleteChecklistSearchParameters
            {
                CONTNO = State.ContNo,
                PODNO = State.PODNo.ToString()
            };

            var result = Session.ExecuteTransaction(TransactionType.CompleteChecklist, parameters);

            if (result.Success == false)
            {
                throw new Exception("Failed to get Completed Checklists");
            }

            var customerContacts = JsonConvert.DeserializeObject<List<CommonData.Models.CompleteChecklistSearchResults>>(result.DataString);

            return customerContacts.Select(a => new CompleteChecklist
            {
                CODE = a.CODE,
                CONTNO = a.CONTNO,
                PODNO = a.PODNO,
                PASSED = true
            }).ToList();
        }

        /// <summary>
        /// Makes the same online or offline query as the checklist searches but only reports
        /// whether any definition exists, without changing State. Exchanges always return false, as
        /// does a failed online call.
        /// </summary>
        public bool ChecklistsExist()
        {
            if (Session.Online)
            {
                var parameters = new Transaction(TransactionType.TestDefinition);
                parameters.Parameters.Add(ParameterType.SearchText, string.Empty);
                parameters.Parameters.Add(ParameterType.LanguageId,
                    Session.SystemOptions.UseMultiLanguageItemDescriptions ? Session.Userlicence.LanguageId : string.Empty);
                parameters.Parameters.Add(ParameterType.IncludeMandatoryInspections, false);

                if (PodType == ProofOfDel.ProofOfDelType.Delivery)
                {
                    parameters.Parameters.Add(ParameterType.DeliveryChecklist, true);
                    parameters.Parameters.Add(ParameterType.CollectionChecklist, false);
                }
                else if (PodType == ProofOfDel.ProofOfDelType.Collection)
                {
                    parameters.Parameters.Add(ParameterType.DeliveryChecklist, false);
                    parameters.Parameters.Add(ParameterType.CollectionChecklist, true);
                }
                else
                {
                    return false;
                }

                var result = Session.ExecuteTransaction(parameters);

                if (result.Success)
                {
                    var checklists = result.Data.Tables[Common.Constants.TableNames.TestDef];
                    if (checklists.Rows.Count > 0)
                    {
                        return true;
                    }

                }
            }
            else
            {
                var loadSQL = Session.DBData.GetTable<TestDefinition>().Where(x => x.MandatoryInspection == false);

                var deliveryChecklist = PodType == ProofOfDel.ProofOfDelType.Delivery;
                var collectionChecklist = PodType == ProofOfDel.ProofOfDelType.Collection;
                IEnumerable<TestDefinition> checklists;

                if (deliveryChecklist)
                {
                    checklists = loadSQL.Where(x => x.MobileDel == deliveryChecklist);
                }
                else if (collectionChecklist)
                {
                    checklists = loadSQL.Where(x => x.MobileColl == collectionChecklist);
                }
                else
                {
                    return false;
                }

                // The loop returns on the first definition found, so this is just a test for any
                // row.
                foreach (var checklist in checklists.Take(100))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the earliest-sent push message that is addressed to the current user (ignoring
        /// case) and targets this POD number, and copies its set-off and arrival times. When both
        /// times differ from the null date, the begin time is set to now.
        /// </summary>
        private void CheckForPushMessageSetOffArrivedTimes()
        {
            var pushMessage = Session.DBData.GetTable<PushMessage>().OrderBy(m => m.Sent).Where(x =>
                x.To.ToUpper() == Session.Userlicence.Username.ToUpper() &&
                x.Target == State.PodNoString).FirstOrDefault();

            if(pushMessage != null)
            {
                State.SetOffTime = pushMessage.SetOff;
            }

            if (pushMessage != null)
            {
                State.ArrivedTime = pushMessage.Arrived;
            }


            // NullDate.nullDate is the value that means no time has been set.
            if(State.SetOffTime != NullDate.nullDate && State.ArrivedTime != NullDate.nullDate)
            {
                State.BeginTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Selects which timestamp SetSetOffArrivedTimes stamps with the current time.
        /// </summary>
        public enum PODDateType
        {
            SetOffTime,
            ArrivedTime,
            BeginTime
        }

        /// <summary>
        /// Stamps the chosen time with now. BeginTime also sets StartDate, which PopulateActions
        /// sends as the action's start date.
        /// </summary>
        public void SetSetOffArrivedTimes(PODDateType timeToSet)
        {
            if(timeToSet == PODDateType.SetOffTime)
            {
                State.SetOffTime = DateTime.Now;
            }
            else if(timeToSet == PODDateType.ArrivedTime)
            {
                State.ArrivedTime = DateTime.Now;
            }
            else if(timeToSet == PODDateType.BeginTime)
            {
                State.BeginTime = DateTime.Now;
                State.StartDate = DateTime.Now;
            }
            RaiseStateChanged();
        }
    }
}

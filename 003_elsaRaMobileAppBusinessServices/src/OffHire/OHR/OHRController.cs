/*
 * Runs an off-hire form from lookup to completion. OHRHelper finds an OHR, and LoadItems turns its
 * filtered items into OHRFormStateItem rows held in State. Callers then set quantities by
 * scanning, toggling or per-row calls, and each change is reported through events. SaveState and
 * Initialize write State to the local app database and read it back. CheckValid and
 * CheckSignatureAllowed check photos, items, tests and signatures in order. ProcessOffHires then
 * saves every row per contract and creates one mobile action per contract (signature or
 * image-only). It stamps that action id onto the rows, uploads matching photos, clears the form's
 * photos and queues test-result transactions. Photos are tied to the form through State.Key.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static elsaRa.Mobile.AppBusinessServices.Helpers.SignatureActionHelper;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.OHR
{
    public class OHRController : OffHireControllerBase, IItemSearch, ISignatureController<OHRFormState>
    {
        /// <summary>
        /// Raised after a search, reset or exchange rebuilds State, so subscribers should re-read
        /// the whole state rather than single rows.
        /// </summary>
        public event EventHandler FormStateChanged;

        /// <summary>
        /// Raised with null arguments when a scanned number matches no row that still has units to
        /// account for.
        /// </summary>
        public event EventHandler<ItemSearchEventArgs> ItemSearch;

        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        /// <summary>
        /// Carries the single row whose quantities were just changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<ContractOffHireItem>> ItemUpdated;

        public event EventHandler ImagesChanged;

        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        public event EventHandler<OffHireButtonClickedArgs> ItemMemoBtnClicked;

        public event EventHandler<JMCollectionNoteEventArgs> OpenEmailActivity;

        /// <summary>
        /// Replaced wholesale by Initialize and Reset, so any reference taken before those calls
        /// points at a state the controller no longer uses.
        /// </summary>
        public OHRFormState State { get; set; }

        /// <summary>
        /// When this list is still empty at the end of ProcessOffHires, it is filled from the
        /// test-complete rows. Entries added beforehand are used as given instead.
        /// </summary>
        public List<SendExtendedTestDefParameters> ExtendedTestDefParameters = new List<SendExtendedTestDefParameters>();

        private readonly OHRHelper ohrhelper;

        /// <summary>
        /// Restarted at 1 by each ProcessOffHires run and increased once per saved row before being
        /// reported.
        /// </summary>
        private int progress = 0;

        public OHRController(IAppServices session, IImageLoader imageLoader, OffHireControllerParameters offHireControllerParameters) : base(session, imageLoader, offHireControllerParameters)
        {
            Session = session;
            // The helper shares this session, so its lookups use the same databases and options as
            // the controller.
            ohrhelper = new OHRHelper(Session);
            // Copied once here; later changes to the system option do not reach it, though the
            // setter can override it.
            CaptureItemImages = Session.MobileSystemOptions.CaptureItemImages;
        }

        public class OffHireButtonClickedArgs : EventArgs
        {
            public string Key { get; set; }
        }

        /// <summary>
        /// Set only at the end of ProcessOffHires; neither Reset nor a new search clears it.
        /// </summary>
        public bool AllItemsOffHired { get; set; }

        public void RaiseItemMemoBtnClicked(OffHireButtonClickedArgs args)
        {
            ItemMemoBtnClicked?.Invoke(this, args);
        }

        public void RaiseOpenEmailActivity(JMCollectionNoteEventArgs args)
        {
            OpenEmailActivity?.Invoke(this, args);
        }

        /// <summary>
        /// Read from the options on every access, so validation and processing always see the
        /// current setting.
        /// </summary>
        public bool CaptureSignature => Session.MobileSystemOptions.ContractOffhireSignature;

        public bool CaptureItemImages { get; set; }

        /// <summary>
        /// Restores what SaveState wrote. The OHR object is reloaded by its number only when a
        /// number was saved. Rows are read from their own table because SaveState flushes them
        /// separately from the state row.
        /// </summary>
        public void Initialize()
        {
            State = Session.DBApp.LoadSingle<OHRFormState>();

            if (!string.IsNullOrEmpty(State.OHRNo))
            {
                State.OHR = ohrhelper.LoadOHRFromInternalDb(State.OHRNo);
            }

            State.Items = Session.DBApp.LoadAll<OHRFormStateItem>();
        }

        /// <summary>
        /// Writes the state row and all item rows in two separate calls; Initialize reads them back
        /// the same two ways.
        /// </summary>
        public void SaveState()
        {
            Session.DBApp.FlushSingle(State);
            Session.DBApp.Flush(State.Items);
        }

        /// <summary>
        /// The state drops to Initial before the lookup, so a failed search leaves the form
        /// Initial. The OHR and rows from any earlier search stay in State. FormStateChanged is
        /// raised in both cases.
        /// </summary>
        public void SearchForOHR(string number, string journeyNo)
        {
            State.State = OHRFormState.StateEnum.Initial;

            var ohr = ohrhelper.GetOHR(number, journeyNo);
            if (ohr != null)
            {
                State.State = OHRFormState.StateEnum.OHRLoaded;
                State.OHRNo = ohr.OHRNumber;
                State.JourneyNo = journeyNo;
                State.OHR = ohr;
                // Must follow the assignment of State.OHR, because LoadItems reads
                // State.OHR.Items.
                LoadItems(journeyNo);
            }

            RaiseFormStateChanged();
        }

        public void Reset()
        {
            State = new OHRFormState();
            RaiseFormStateChanged();
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            // When the scanned number belongs to a stock composition, the first composed item
            // number is matched instead of the scanned one.
            var listOfComposedItems = StockCompositionHelper.GetListOfComposedItemNumbers(itemNo, Session);
            if (listOfComposedItems.Any())
            {
                itemNo = listOfComposedItems[0];
            }

            // Matches on barcode or item number, and only on rows with at least one unit not yet
            // counted. For example, QuantityOnSite 3 with Quantity 3 does not match, so a fourth
            // scan falls through to the not-found path. When several rows qualify, the first one
            // in list order wins.
            var existingItem = State.Items.Where(x => (x.Barcode == itemNo || x.ItemNo == itemNo) && x.QuantityOnSite - x.Quantity >= 1).FirstOrDefault();

            if (existingItem != null)
            {
                // Each successful scan counts exactly one unit as returned in good condition.
                existingItem.QuantityOK += 1;

                if (existingItem.Type == ContractItem.TypeEnum.Sold && Session.SystemOptions.OHSaleItemsAsSoldNotReturned)
                {
                    // Units not counted OK are treated as sold. For example, 4 on site with OK
                    // raised to 1 gives QuantitySold 3.
                    existingItem.QuantitySold = existingItem.QuantityOnSite - existingItem.QuantityOK;
                    existingItem.SalesItemsSold = true;
                }

                RaiseItemUpdated(existingItem);
                return true;
            }

            // Warns the user first, then raises ItemSearch with no result so listeners can offer
            // another way to find the item.
            RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, textManager.ItemNotFound()));
            ItemSearch?.Invoke(this, new ItemSearchEventArgs(null));

            return false;
        }

        public string ProcessOffHires(Action<int> updateProgress)
        {
            string returnDocNo = string.Empty;

            // Rows are processed contract by contract so that each contract gets its own mobile
            // action and photo upload.
            var uniqueContNumbers = State.Items.Select(x => x.ContNo).Distinct();

            // The first callback reports 2, not 1. For example, three rows produce callbacks 2, 3
            // and 4.
            progress = 1;

            foreach (var contNo in uniqueContNumbers)
            {
                // This deferred query runs again in the stamping loop below; both passes see the
                // same rows because ContNo is not changed in between.
                var uniqueContractItems = State.Items.Where(x => x.ContNo == contNo);
                foreach (var contractItem in uniqueContractItems)
                {
                    SaveOffHire(contractItem);
                    progress++;
                    updateProgress.Invoke(progress);
                }

                // With signatures enabled, every contract gets a signature action. Otherwise an
                // image-only action is created only when the form holds any photo at all, checked
                // across the whole form and not per contract.
                if (CaptureSignature)
                {
                    returnDocNo = CompleteOHRAction(contNo);
                }
                else
                {
                    var photos = Photo.GetPhotos(Session.DBData, State.Key, "");
                    if (photos.Any())
                    {
                        returnDocNo = CreateActionForImages(contNo);
                    }
                }

                // returnDocNo is not reset per contract. When this contract created no action, its
                // rows receive whatever the previous contract left, or an empty string.
                foreach (var item in uniqueContractItems)
                {
                    item.MobileRecid = returnDocNo;
                }
            }

            // Photos are removed only after every contract is done, because
            // SaveSignatureActionImages reads them again for each contract.
            RemovePhotos();

            AllItemsOffHired = true;

            ArchiveAndEmailTestDocuments();

            // Holds the action id from the last contract processed, or an empty string if no
            // action was created.
            return returnDocNo;
        }

        /// <summary>
        /// Builds test-result parameters only when none were supplied. For a test-complete row
        /// whose item has an empty Test16, it falls back to the item found by the row's SubGroup.
        /// Transactions are saved only when the extended-test option is on, and only for entries
        /// with a contract or job number.
        /// </summary>
        private void ArchiveAndEmailTestDocuments()
        {
            var itemHelper = ItemHelper.GetProductSpecificInstance(Session);

            if (ExtendedTestDefParameters == null)
            {
                ExtendedTestDefParameters = new List<SendExtendedTestDefParameters>();
            }

            if (ExtendedTestDefParameters.Count == 0)
            {
                foreach (var stateItem in State.Items)
                {
                    if (stateItem.TestComplete)
                    {
                        var itm = itemHelper.GetItem(stateItem.ItemNo);

                        if (string.IsNullOrEmpty(itm.Test16))
                        {
                            itm = itemHelper.GetItem(stateItem.SubGroup);
                        }

                        // JobItemRecid and the extra description fields are left empty and FromJob
                        // is false, because these results come from a contract off-hire rather
                        // than a job.
                        var param = new SendExtendedTestDefParameters
                        {
                            TestCode = itm.Test16,
                            Itemno = stateItem.ItemNo,
                            Username = Session.Userlicence.Username,
                            Depot = Session.Depot,
                            TestResRecId = stateItem.TestRecId,
                            FromJob = false,
                            ContNo = stateItem.ContNo,
                            ItemDesc1 = stateItem.ItemDesc,
                            ItemDesc2 = string.Empty,
                            ItemDesc3 = string.Empty,
                            JobItemRecid = string.Empty
                        };

                        ExtendedTestDefParameters.Add(param);
                    }
                }
            }

            if (Session.SystemOptions.UseCrystalForExtendedTestDefs)
            {
                ExtendedTestDefParameters?.ForEach(test =>
                {
                        if (!string.IsNullOrEmpty(test.ContNo) || !string.IsNullOrEmpty(test.JobNo))
                        {
                            Session.SaveTransaction(TransactionType.SaveTestResultsForRental, test);
                        }
                    });
            }
        }

        /// <summary>
        /// Without PreserveImages, each file is deleted from disk when present and its row is
        /// removed. With it, the rows are handed to Photo.DeletePhotos by form key and no file is
        /// touched here.
        /// </summary>
        private void RemovePhotos()
        {
            if (!Session.MobileSystemOptions.PreserveImages)
            {
                // Materialised first so that deleting rows does not change the sequence being
                // iterated.
                IList<Photo> photos = Photo.GetPhotos(Session.DBData, State.Key, "").ToList();
                foreach (var photo in photos)
                {
                    if (System.IO.File.Exists(photo.FileName))
                    {
                        System.IO.File.Delete(photo.FileName);
                    }

                    Session.DBData.Delete(photo);
                }
            }
            else
            {
                Photo.DeletePhotos(Session.DBData, State.Key);
            }
        }

        /// <summary>
        /// Acts as a switch: a fully counted row (Quantity equal to QuantityOnSite) is cleared, and
        /// any other row is completed. The key must match a row in State.Items.
        /// </summary>
        public void ToggleQuantity(string key)
        {
            var item = State.Items.Where(x => x.Key == key).FirstOrDefault();

            if (item.QuantityOnSite == item.Quantity)
            {
                OffHireNone(key);
            }
            else
            {
                OffHireAll(key);
            }
        }

        public void OffHireAll(string key)
        {
            var item = State.Items.Where(x => x.Key == key).FirstOrDefault();

            if (item != null)
            {
                // Adds only the units not yet accounted for. For example, 5 on site with Quantity
                // 2 raises QuantityOK by 3.
                item.QuantityOK += item.QuantityOnSite - item.Quantity;

                if (item.Type == ContractItem.TypeEnum.Sold && Session.SystemOptions.OHSaleItemsAsSoldNotReturned)
                {
                    item.QuantitySold = item.QuantityOnSite - item.QuantityOK;
                    item.SalesItemsSold = true;
                }

                RaiseItemUpdated(item);
            }
        }

        /// <summary>
        /// Clears every outcome count and the sold flag, leaving the row with nothing off-hired.
        /// </summary>
        public void OffHireNone(string key)
        {
            var item = State.Items.Where(x => x.Key == key).FirstOrDefault();

            if (item != null)
            {
                item.QuantityOK = 0;
                item.QuantityDamaged = 0;
                item.QuantityLost = 0;
                item.QuantitySold = 0;
                item.SalesItemsSold = false;

                RaiseItemUpdated(item);
            }
        }

        /// <summary>
        /// Runs on the thread pool. It asks the server for a contract item's delivery photos only
        /// when online and the option is on; otherwise it returns an empty list.
        /// </summary>
        public async Task<List<PhotoDTO>> LoadContractImages(string contractItemRecId)
        {
            return await Task.Run(() =>
            {
                if (Session.Online && Session.MobileSystemOptions.OHRDeliveryImages)
                {
                    var getContractPhotosParameters = new GetContractPhotosParameters
                    {
                        ContractItemRecId = contractItemRecId
                    };

                    var photosTransactionResult = Session.ExecuteTransaction(TransactionType.GetContractPhotos, getContractPhotosParameters);

                    // The transaction returns the photo list as JSON text, which is turned into
                    // PhotoDTO objects here.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<PhotoDTO>>(
                        photosTransactionResult.DataString);
                }
                else
                {
                    return new List<PhotoDTO>();
                }
            });
        }

        /// <summary>
        /// Returns the first failure message, or an empty string when the form may be completed.
        /// The checks run in order: photos, item validation, required tests, then signatures (only
        /// when signatures are captured).
        /// </summary>
        public string CheckValid()
        {
            if (!ValidatePhotos())
            {
                return string.Format(textManager.PhotosRequired());
            }

            var validateItemResult = ValidateItems(State.Items);
            if (!string.IsNullOrEmpty(validateItemResult))
            {
                return validateItemResult;
            }

            // A single row that requires a test and lacks a completed one blocks completion.
            foreach (var item in State.Items.Where(x => x.RequiresTest).ToList())
            {
                if (!item.TestComplete)
                {
                    return string.Format(textManager.EntityRequired(), textManager.CompleteTests());
                }
            }

            if (CaptureSignature)
            {
                if (string.IsNullOrEmpty(State.CustomerName))
                {
                    return string.Format(textManager.EntityRequired(), textManager.PrintedName());
                }

                if (State.CustomerSignature == null)
                {
                    return string.Format(textManager.EntityRequired(), textManager.CustomerSignature());
                }

                // The employee signature is demanded only when two signatures are configured.
                if (State.EmployeeSignature == null && Session.MobileSystemOptions.TwoSignatures)
                {
                    return string.Format(textManager.EntityRequired(), textManager.EmployeeSignature());
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// When off-hire signatures are on, the configured text has %ACCTNO% and %ACCTNAME%
        /// replaced from the loaded OHR, so State.OHR must be set. A null configured text is
        /// treated as empty.
        /// </summary>
        public string GetSignatureText()
        {
            var signatureText = string.Empty;

            if (Session.MobileSystemOptions.ContractOffhireSignature)
            {
                signatureText = Session.MobileSystemOptions.OffhireSignatureText;

                if (signatureText == null)
                {
                    signatureText = string.Empty;
                }

                signatureText = signatureText.Replace("%ACCTNO%", State.OHR.AcctNo);
                signatureText = signatureText.Replace("%ACCTNAME%", State.OHR.AcctName);
            }

            return signatureText;
        }

        /// <summary>
        /// Refetches the OHR's items and rebuilds every row through LoadItems, which clears the
        /// list first, so quantities entered on the old rows are not kept.
        /// </summary>
        public void ExchangeItem()
        {
            State.OHR.Items = ohrhelper.GetOHRItems(State.OHR);
            LoadItems(State.JourneyNo);
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Overrides consulted by the base class; here they always answer true and an empty bay.
        /// </summary>
        protected override bool GetFromOHNC()
        {
            return true;
        }

        protected override string GetBay()
        {
            return string.Empty;
        }

        /// <summary>
        /// Clears the rows, then sorts the request items with the accessory sorter and filters
        /// them. Each remaining item becomes a row, with child rows placed after their parent.
        /// Group boundaries are marked last.
        /// </summary>
        private void LoadItems(string journeyNumber)
        {
            State.Items.Clear();

            var itemSorter = new AccessoryModelListSorter<OffhireRequestItem>(State.OHR.Items);
            var itemsSorted = itemSorter.Sort();

            // Keeps items on the journey that either have quantity above zero or, in corporate
            // complete-on-drop-off mode, are sold items with quantity zero. A hired item with
            // quantity zero is therefore always dropped.
            var filteredItems = itemsSorted
                                            .Where(a => ItemOnJourney(journeyNumber, a) && (
                                            (a.Quantity > 0) ||
                                           (Session.IsCorporate && Session.SystemOptions.CompleteOHROnJourneyDropOff) && (a.Quantity == 0) && (a.ItemType == ContractItem.TypeEnum.Sold)));

            foreach (var item in filteredItems)
            {
                OHRFormStateItem ohrFormStateItem = new OHRFormStateItem
                {
                    InspRecId = item.ContItemRecId,
                    ContNo = item.ContNo,
                    ItemNo = item.ItemNo,
                    SubGroup = item.SubGroup,
                    ItemDesc = item.ItemDesc,
                    TypeName = offHireItemHelper.GetTypeName(item.ItemType),
                    Type = item.ItemType,
                    Barcode = item.Barcode,
                    ParentRecId = item.ParentContItemRecId,
                    DaysUnavail = item.DaysUnav,
                    Unique = item.Unique,
                    QuantityOnSite = item.Quantity,
                    JourneyNumber = item.JourneyNumber,
                    RequiredImageCount = item.RequiredImageCount,
                    IsSale = item.ItemType != ContractItem.TypeEnum.Hired,
                    ExchangeItemRecId = item.ExchangeExistingItemCIRecId,
                    Memo = item.Memo,
                    FuelItem = item.FuelItem,
                    JourneyItemRecId = item.JourneyItemRecId,
                    Metered = item.Metered,
                    ContractDelEmail = item.ContractDelEmail,
                    Account = item.AcctNo,
                    AccountName = item.AcctName,
                    Contract = item.ContNo,
                    FuelManagedItem = item.FuelManagedItem,
                    FuelManagedFuelItem = item.FuelManagedFuelItem,
                    TestComplete = item.TestComplete,
                    RequiresTest = item.RequiresTest
                };

                offHireItemHelper.SetMeterReading(ohrFormStateItem, true, item.Meter);

                // In corporate drop-off mode the counts already recorded on the request are
                // reused. Otherwise every unit on site defaults to OK.
                if (Session.IsCorporate && Session.SystemOptions.CompleteOHROnJourneyDropOff)
                {
                    ohrFormStateItem.QuantityOK = item.QtyOK;
                    ohrFormStateItem.QuantityDamaged = item.QtyDam;
                    ohrFormStateItem.QuantityLost = item.QtyLost;
                    ohrFormStateItem.OIRecID = item.OIRecID;
                    ohrFormStateItem.Damage = item.Damage;
                    ohrFormStateItem.DaysUnavail = item.DaysUnav;
                }
                else
                {
                    ohrFormStateItem.QuantityOK = item.Quantity;
                }

                if (ohrFormStateItem.Type == ContractItem.TypeEnum.Sold && Session.SystemOptions.OHSaleItemsAsSoldNotReturned)
                {
                    // In default mode OK equals the units on site, so QuantitySold is 0 but
                    // SalesItemsSold is still set. For example, 2 on site with 2 OK gives sold 0.
                    ohrFormStateItem.QuantitySold = ohrFormStateItem.QuantityOnSite - ohrFormStateItem.QuantityOK;
                    ohrFormStateItem.SalesItemsSold = true;
                }

                // Parents are appended to the end. Each child is inserted directly after its
                // parent, so children of one parent P arriving as C1 then C2 end as P, C2, C1. A
                // child whose parent is not in the list goes to the top.
                if (string.IsNullOrEmpty(item.ParentContItemRecId))
                {
                    ohrFormStateItem.IsParent = true;
                    State.Items.Add(ohrFormStateItem);
                }
                else
                {
                    var parentItem = State.Items.Where(x => x.InspRecId == ohrFormStateItem.ParentRecId).FirstOrDefault();
                    if (parentItem != null)
                    {
                        var index = State.Items.IndexOf(parentItem);
                        State.Items.Insert(index + 1, ohrFormStateItem);
                    }
                    else
                    {
                        State.Items.Insert(0, ohrFormStateItem);
                    }
                }
            }

            SetItemRelations();
        }

        /// <summary>
        /// An empty journey number accepts every item. Otherwise an item must be on the journey, or
        /// its parent must already be among the rows added earlier in this pass, which depends on
        /// the sorter placing parents first.
        /// </summary>
        private bool ItemOnJourney(string journeyNumber, OffhireRequestItem item)
        {
            return string.IsNullOrEmpty(journeyNumber) || journeyNumber == item.JourneyNumber ||
                (item.ParentContItemRecId != null && State.Items.Any(a => a.InspRecId == item.ParentContItemRecId));
        }

        /// <summary>
        /// Compares each row with its neighbours and only ever sets the flags to true. For example,
        /// with rows P, C, Q where only P and C are related both ways, P is first, C is last and Q
        /// is both.
        /// </summary>
        private void SetItemRelations()
        {
            for (int i = 0; i < State.Items.Count; i++)
            {
                var item = State.Items[i];
                ContractOffHireItem before = null;
                ContractOffHireItem after = null;

                if (i > 0)
                {
                    before = State.Items[i - 1];
                }

                if (i < State.Items.Count - 1)
                {
                    after = State.Items[i + 1];
                }

                if (!item.IsRelatedTo(before))
                {
                    item.FirstInGroup = true;
                }

                if (!item.IsRelatedTo(after))
                {
                    item.LastInGroup = true;
                }
            }
        }

        private void RaiseItemUpdated(ContractOffHireItem item)
        {
            ItemUpdated?.Invoke(this, new GenericEventArgs<ContractOffHireItem>(item));
        }

        private void RaiseShowMessage(ShowMessageEventArgs args)
        {
            ShowMessage?.Invoke(this, args);
        }

        private void RaiseImagesChanged()
        {
            ImagesChanged?.Invoke(this, new EventArgs());
        }

        private bool ValidatePhotos()
        {
            // if capture item images is disabled we have nothing to validate
            if (CaptureItemImages)
            {
                // Only rows that are returned and need photos are checked, and only those with a
                // quantity above zero.
                foreach (var item in GetFourPhotoItems())
                {
                    // only return no photos if the item is off hired
                    if (item.Quantity > 0)
                    {
                        var itemPhotosCount = Session.DBData.GetTable<Photo>().Count(x => x.ParentKey == State.Key && x.ItemKey == item.Key);

                        // The count must match exactly, so 5 photos against a required 4 fails
                        // just as 3 would.
                        if (itemPhotosCount != item.RequiredImageCount)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the customer action id. The employee action, created only with two signatures,
        /// is saved but its id is not returned.
        /// </summary>
        private string CompleteOHRAction(string ContNo)
        {
            string actionId = CreateMobileAction(ContNo, true);

            if (Session.MobileSystemOptions.TwoSignatures)
            {
                CreateMobileAction(ContNo, false);
            }

            return actionId;
        }

        /// <summary>
        /// The customer action uses the printed customer name; the employee action uses the
        /// logged-in username. Only the customer action records OffhireActionId and uploads photos,
        /// so images attach to the customer action.
        /// </summary>
        private string CreateMobileAction(string contNo, bool customerSignature)
        {
            var signature = customerSignature ? State.CustomerSignature : State.EmployeeSignature;
            var name = customerSignature ? State.CustomerName : Session.Userlicence.Username;

            var contractSignatureDetails
                = new ContractSignatureDetails(
                    signature,
                    contNo,
                    ContractSignatureDetails.ContractActionType.OffhireContract,
                    name,
                    State.SignatureNotes,
                    State.StartDate,
                    DateTime.Now,
                    State.OHRNo,
                    false,
                        "",
                        "",
                        customerSignature,
                        "");

            var signatureActionHelper = new SignatureActionHelper(Session);
            var ohrActionId = signatureActionHelper.SaveSignatureMobileAction(contractSignatureDetails);

            if (customerSignature)
            {
                OffhireActionId = ohrActionId;
                SaveSignatureActionImages(contNo, OffhireActionId);
            }

            return ohrActionId;
        }

        /// <summary>
        /// Creates an action with an empty signature, empty name and notes, and both dates set to
        /// now, so photos have an action to attach to when no signature is captured.
        /// </summary>
        protected string CreateActionForImages(string contNo)
        {
            var contractSignatureDetails
                = new ContractSignatureDetails(
                    new byte[] { },
                    contNo,
                    ContractSignatureDetails.ContractActionType.OffhireContract,
                    string.Empty,
                    string.Empty,
                    DateTime.Now,
                    DateTime.Now,
                    State.OHRNo,
                    false,
                        "",
                        "",
                        false,
                        "");

            var signatureActionHelper = new SignatureActionHelper(Session);
            var ohrActionId = signatureActionHelper.SaveSignatureMobileAction(contractSignatureDetails);
            OffhireActionId = ohrActionId;
            SaveSignatureActionImages(contNo, OffhireActionId);

            return ohrActionId;
        }

        /// <summary>
        /// Form-level photos, with neither an item key nor a damage key, are sent for every
        /// contract, so they are uploaded once per contract. Item and damage photos are sent only
        /// for rows of this contract, tagged with the row's InspRecId.
        /// </summary>
        private void SaveSignatureActionImages(string contNo, string mobileRecId)
        {
            foreach (var photo in Photo.GetPhotos(Session.DBData, State.Key, ""))
            {
                var contractItemRecId = string.Empty;
                var send = false;

                if (string.IsNullOrEmpty(photo.ItemKey) && string.IsNullOrWhiteSpace(photo.DamageItemKey))
                {
                    // items level image - not an item or damages photo
                    send = true;
                }
                else if (!string.IsNullOrEmpty(photo.ItemKey))
                {
                    // off hire item image - check contract no matches
                    var item = State.Items.FirstOrDefault(x => x.Key == photo.ItemKey);

                    if (item != null && item.ContNo == contNo)
                    {
                        send = true;
                        contractItemRecId = item.InspRecId;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(photo.DamageItemKey))
                {
                    // off hire item damage image - check contract no matches
                    var item = State.Items.FirstOrDefault(x => x.Key == photo.DamageItemKey);

                    if (item != null && item.ContNo == contNo)
                    {
                        send = true;
                        contractItemRecId = item.InspRecId;
                    }
                }

                if (send)
                {
                    // A photo whose image cannot be loaded is skipped without error.
                    var bytes = imageLoader.LoadImage(photo.FileName, false);
                    if (bytes != null)
                    {
                        {
                            var imageTransaction = new Transaction(TransactionType.SaveSignatureActionImage);
                            imageTransaction.Binary = bytes;
                            imageTransaction.Parameters.Add(ParameterType.Zero, 1);
                            imageTransaction.Parameters.Add(ParameterType.ImageType, string.Empty);
                            imageTransaction.Parameters.Add(ParameterType.ImageDetails, photo.Notes);
                            imageTransaction.Parameters.Add(ParameterType.Mobile, mobileRecId);
                            imageTransaction.Parameters.Add(ParameterType.ContItemRecid, contractItemRecId);

                            // The OHR parameter carries the photo's Outstanding value and is added
                            // for corporate sessions only.
                            if (Session.IsCorporate)
                            {
                                imageTransaction.Parameters.Add(ParameterType.OHR, photo.Outstanding);
                            }

                            Session.SaveTransaction(imageTransaction);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops every row that SaveOffHire has already marked as off-hired.
        /// </summary>
        private void RemoveProcessedItems()
        {
            State.Items.RemoveAll(x => x.ItemOffHired);
        }

        /// <summary>
        /// Passes the row's counts to the base transaction, with the drop-off option and the row's
        /// journey and exchange ids. The row is marked off-hired only after that call returns.
        /// </summary>
        private void SaveOffHire(OHRFormStateItem item)
        {
            CompleteTransaction(item.InspRecId, item.ContNo, item.ItemNo, item.ItemDesc,
                item.QuantityDamaged, item.QuantityLost, item.QuantityOK, OffHireEnums.Source.OHRForm, item, null, "",
                item.ExchangeItemRecId, Session.MobileSystemOptions.OffHireAtDropOff, item.JourneyItemRecId, item.Unchecked,
                false, item.OIRecID, "");

            item.ItemOffHired = true;
        }

        public class SendEmailEventArgs : EventArgs
        {
            /// <param name="delEmail">The delivery email address.</param>
            /// <param name="contNo">The contract number.</param>
            /// <param name="mobileRecId">The mobile record Id.</param>
            public SendEmailEventArgs(string delEmail, string contNo, string mobileRecId)
            {
                DelEmail = delEmail;
                ContNo = contNo;
                MobileRecId = mobileRecId;
            }

            /// <summary>
            /// Gets or sets the email address.
            /// </summary>
            /// <value>
            /// The email address.
            /// </value>
            public string DelEmail { get; set; }

            /// <summary>
            /// Gets or sets the contract number.
            /// </summary>
            /// <value>
            /// The contract number.
            /// </value>
            public string ContNo { get; set; }

            /// <summary>
            /// Gets or sets the mobile record Id.
            /// </summary>
            /// <value>
            /// The mobile record Id.
            /// </value>
            public string MobileRecId { get; set; }
        }

        /// <summary>
        /// Runs the same photo and item checks as CheckValid but skips the test and signature
        /// checks.
        /// </summary>
        public string CheckSignatureAllowed()
        {
            if (!ValidatePhotos())
            {
                return string.Format(textManager.PhotosRequired());
            }

            var validateItemResult = ValidateItems(State.Items);
            if (!string.IsNullOrEmpty(validateItemResult))
            {
                return validateItemResult;
            }

            return string.Empty;
        }

        /// <summary>
        /// A photo is saved only when the key matches a row; its notes combine the description and
        /// item number, such as "Drill - 1234". ImagesChanged is raised either way.
        /// </summary>
        public void AddItemImage(string itemKey, string fileName)
        {
            var item = State.Items.FirstOrDefault(x => x.Key == itemKey);

            if (item != null)
            {
                Photo photo = new Photo();
                photo.ParentKey = State.Key;
                photo.ItemKey = itemKey;
                photo.FileName = fileName;
                photo.Notes = $"{item.ItemDesc} - {item.ItemNo}";
                Session.DBData.Save(photo);
            }

            RaiseImagesChanged();
        }

        /// <summary>
        /// Uses the same form and item filter that ValidatePhotos counts against.
        /// </summary>
        public List<Photo> GetItemPhotos(string itemKey)
        {
            List<Photo> homePhotos = Session.DBData.GetTable<Photo>().Where(x => x.ParentKey == State.Key && x.ItemKey == itemKey).ToList();
            return homePhotos;
        }

        /// <summary>
        /// Deletes only the database row; the image file on disk is left in place.
        /// </summary>
        public void RemoveImage(string imageKey)
        {
            var photo = Session.DBData.LoadSingle<Photo>(imageKey);
            Session.DBData.Delete(photo);
            RaiseImagesChanged();
        }

        /// <summary>
        /// Returns the rows that are returned and need at least one image, whatever number of
        /// images they require.
        /// </summary>
        public List<OHRFormStateItem> GetFourPhotoItems()
        {
            return State.Items.Where(x => x.ItemsReturned && x.RequiredImageCount > 0).ToList();
        }
    }
}

/*
 * Books a stock item into service or repair. Initialize loads the persisted BookInFormState and
 * the test codes. SearchForItem looks the item up and fills State with its service levels as
 * parallel '|'-delimited strings. Validate checks quantity, dates and, when online, stock
 * availability. BookIn then writes a Book_In transaction, a local StockItemServiceRecord, a
 * signature action and photo transactions, and resets. The UI shares the mutable State and learns
 * of every outcome through the events, so State must exist (Initialize or Reset) before any other
 * member is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.Utilities;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    /// <summary>
    /// Keeps all screen data in State, so a restarted screen can resume where SaveState left it.
    /// Messages, validation errors and stock-check results reach the UI only through events, and
    /// nothing is shown when an event has no subscriber.
    /// </summary>
    public class BookInController : IItemSearch
    {
        /// <summary>
        /// Stored in State.Type and sent as the BookInType parameter. CreateLocalRecord treats any
        /// value other than TypeService as a repair.
        /// </summary>
        public const int TypeService = 0;
        public const int TypeRepair = 1;

        /// <summary>
        /// Joins the entries of ServiceLevels, ServiceLevelCodeList and ServiceTests. Because all
        /// three start with a None entry, one ServiceLevel index selects matching positions in
        /// each.
        /// </summary>
        public const char ArrayDelimiter = '|';

        protected readonly IAppServices session;
        private readonly IImageLoader imageLoader;
        private readonly ItemHelper itemHelper;
        private readonly IServiceHelper serviceHelper;
        protected readonly IStockItemAvailabilityHelper availabilityHelper;
        protected IBookInTextManager textManager;
        /// <summary>
        /// When not null, GetServiceLevels keeps only services whose Description appears in this
        /// array.
        /// </summary>
        private readonly string[] serviceLevelsPreSelections;
        /// <summary>
        /// Description that SearchForItem tries to preselect after building the service level list.
        /// </summary>
        protected readonly string selectedService;

        public event EventHandler FormStateChanged;
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;
        public event EventHandler<ValidationErrorEventArgs> ShowValidationError;
        public event EventHandler<ShowMessageEventArgs> ShowMessage;
        public event EventHandler<ItemOtherDepotContinueQuestionEventArgs> ShowItemOtherDepotQuestion;
        public event EventHandler<ValidationErrorEventArgs> ShowCheckStockMessage;
        public event EventHandler<EventArgs> ShowOnSiteTypes;

        public BookInController(IAppServices session
                              , IImageLoader imageLoader
                              , IServiceHelper serviceHelper
                              , IStockItemAvailabilityHelper availabilityHelper
                              , IBookInTextManager textManager
                              , string[] serviceLevelsPreSelections = null
                              , string selectedService = null)
        {
            this.session = session ?? throw new NullReferenceException(nameof(session));
            itemHelper = ItemHelper.GetProductSpecificInstance(this.session);
            this.serviceHelper = serviceHelper ?? throw new NullReferenceException(nameof(serviceHelper));
            this.imageLoader = imageLoader ?? throw new NullReferenceException(nameof(imageLoader));
            this.serviceLevelsPreSelections = serviceLevelsPreSelections;
            this.selectedService = selectedService;
            this.availabilityHelper = availabilityHelper ?? throw new NullReferenceException(nameof(availabilityHelper));
            this.textManager = textManager ?? throw new NullReferenceException(nameof(textManager));
        }

        public BookInFormState State { get; private set; }

        public void Initialize()
        {
            // Restores the previously flushed state. Only a screen still in Search state gets its
            // dates reset to now; a restored BookIn keeps its dates.
            State = session.DBApp.LoadSingle<BookInFormState>();

            if (State.State == BookInFormState.StateEnum.Search)
            {
                State.StartDate = DateTime.Now;
                State.EndDate = DateTime.Now;
            }
            GetTestCodes();
        }

        public void SaveState()
        {
            session.DBApp.FlushSingle(State);
        }

        /// <summary>
        /// Returns false when the item is not found, in which case the advanced search is raised,
        /// or when a unique item is already in service or repair. On success it moves State to
        /// BookIn and raises FormStateChanged.
        /// </summary>
        public virtual bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            bool searchSucceeded = false;
            State.SearchText = itemNo;

            var item = itemHelper.GetItem(itemNo, session.Depot, StockItemEnums.SearchActive.Active, StockItemEnums.SearchUnique.NotValidated, string.Empty, StockItemEnums.SearchType.NotValidated);

            if (item != null)
            {
                //If this is a Stock Item, check if it is already in service or repair
                if (item.Unique && (item.StatusCode == 2 || item.StatusCode == 3))
                {
                    RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Information, string.Empty, textManager.ItemAlreadyInServiceOrRepair));
                    return searchSucceeded;
                }
                State.State = BookInFormState.StateEnum.BookIn;
                State.ItemNo = item.ItemNo;
                State.GroupCode = item.GrpCode;
                State.Meter = (int)item.Meter;
                State.StartDate = DateTime.Now;
                // Defaults to a one-day window, e.g. booked at 10:00 on one day, ending at 10:00
                // the next.
                State.EndDate = DateTime.Now.AddDays(1);

                // Unique items are fixed at quantity 1. Others start at "0", which Validate
                // rejects until the user enters a positive number. Only the unique branch sets
                // EnableQuantity.
                if (item.Unique)
                {
                    State.Quantity = "1";
                    State.EnableQuantity = false;
                }
                else
                {
                    State.Quantity = "0";
                }

                GetServiceLevels(item);

                GetTestCodes();

                if (!string.IsNullOrWhiteSpace(selectedService))
                {
                    // If the description is not in the list, ServiceLevel keeps whatever
                    // GetServiceLevels left, such as index 1 for Plants.
                    var selectedIndex = State.ServiceLevelList.IndexOf(selectedService);
                    if (selectedIndex >= 0)
                    {
                        State.ServiceLevel = selectedIndex;
                    }
                }
                searchSucceeded = true;
                RaiseStateChanged();
            }
            else
            {
                // An unmatched search text is handed to the advanced search instead of failing
                // silently.
                RaiseShowAdvancedSearch(itemNo);
            }
            return searchSucceeded;
        }

        public void Reset()
        {
            // Discards every field, including the loaded test codes, and tells the UI to redraw.
            State = new BookInFormState();
            RaiseStateChanged();
        }

        public void RaiseStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        public void RaiseShowAdvancedSearch(string searchText)
        {
            // FromLoggedInDepot comes from the mobile system option, letting the search limit
            // itself to the logged-in depot.
            ShowAdvancedSearchItem?.Invoke(this, new ShowAdvancedStockItemSearchEventArgs()
            {
                SearchText = searchText,
                Type = StockItemType.Item,
                Depot = session.Depot,
                FromLoggedInDepot = session.MobileSystemOptions.OnlyBookInFromTheLoggedInDepot
            });
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, each raising one ShowValidationError.
        /// An unparsable quantity such as "abc" makes ConvertToDouble throw and is reported as
        /// non-numeric, while "0" or "-2" is reported as not above zero.
        /// </summary>
        public bool Validate()
        {
            try
            {
                if (State.Quantity.ConvertToDouble() <= 0)
                {
                    RaiseValidationError(ValidationErrorEventArgs.ValidationErrorMessage.QuantityMustBeAboveZero, false);
                    return false;
                }
            }
            catch
            {
                RaiseValidationError(ValidationErrorEventArgs.ValidationErrorMessage.QuantityMustBeNumeric, false);
                return false;
            }

            if (State.StartDate > State.EndDate)
            {
                RaiseValidationError(ValidationErrorEventArgs.ValidationErrorMessage.StartDateMustBeBeforeEndDate, false);
                return false;
            }

            // Offline sessions skip all availability checks and pass.
            if (session.Online)
            {
                if (session.IsOffice)
                {
                    // Office sessions use the plain availability check. Both failing results
                    // return false; only ShortageOverridable sets AllowShortageOverride, which is
                    // the choice BookIn later receives as overrideShortage.
                    var availability = availabilityHelper.CheckAvailability(State.ItemNo, State.Quantity.ConvertToDouble(), State.StartDate, State.EndDate, string.Empty, false, false);

                    if (availability == StockItemEnums.ItemAvailability.NoStock)
                    {
                        RaiseValidationError(ValidationErrorEventArgs.ValidationErrorMessage.InsufficientStock, false);
                        return false;
                    }
                    else if (availability == StockItemEnums.ItemAvailability.ShortageOverridable)
                    {
                        RaiseValidationError(ValidationErrorEventArgs.ValidationErrorMessage.InsufficientStockOverride, true);
                        return false;
                    }
                }
                else if (!State.StockChecked && !CheckStockAvailability())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The same dummy record id is written as InspRecID on the transaction and as InspRecId on
        /// the local record, linking the two. Reset runs last because every earlier step reads
        /// State.
        /// </summary>
        public void BookIn(bool overrideShortage)
        {
            var newRecId = Support.GetDummyRecId(session.AppSettings.ProductType);
            // ServiceLevel indexes the code list, e.g. codes "|A|B|" with ServiceLevel 2 give "B",
            // while index 0 gives the empty None code.
            var serviceLevelCode = State.ServiceLevelCodeList.Split(ArrayDelimiter)[State.ServiceLevel];

            CreateTransaction(newRecId, serviceLevelCode, overrideShortage);
            CreateLocalRecord(newRecId, serviceLevelCode);
            SaveAction();
            Reset();
        }

        /// <summary>
        /// Any screen past Search, i.e. with an item loaded, asks before being abandoned.
        /// </summary>
        public bool CheckShowAbandonDialog()
        {
            return State.State != BookInFormState.StateEnum.Search;
        }

        /// <summary>
        /// A blank code means no test code and is accepted. Any other code must appear in
        /// State.TestCodes.
        /// </summary>
        public bool IsTestCodeValid(string testCode)
        {
            if (string.IsNullOrWhiteSpace(testCode))
                return true;

            if (State.TestCodes.Contains(testCode))
                return true;
            else
                return false;
        }

        public void SetServiceOrRepair(bool repair)
        {
            if (repair)
                State.Type = TypeRepair;
            else
                State.Type = TypeService;

            RaiseStateChanged();
        }

        /// <summary>
        /// An invalid code is ignored without any event, so the UI keeps showing the previous
        /// selection.
        /// </summary>
        public void SetTestCode(string testCode)
        {
            if (IsTestCodeValid(testCode))
            {
                State.SelectedTestCode = testCode;
                RaiseStateChanged();
            }
        }

        protected void RaiseShowMessage(ShowMessageEventArgs args)
        {
            ShowMessage?.Invoke(this, args);
        }

        public void RaiseShowItemOtherDepotQuestion(ItemOtherDepotContinueQuestionEventArgs args)
        {
            ShowItemOtherDepotQuestion?.Invoke(this, args);
        }

        /// <summary>
        /// Builds three parallel strings whose first entry is None, with an empty code and an empty
        /// test. For services (A, "Annual", T1) and (B, no description, no test) it gives levels
        /// "None|Annual|&lt;ServicePeriod&gt; B|", codes "|A|B|" and tests "|T1||". Every string
        /// ends with a delimiter.
        /// </summary>
        protected void GetServiceLevels(StockItem item)
        {
            var levelsString = new StringBuilder();
            var levelsCodeString = new StringBuilder();
            var serviceTestsString = new StringBuilder();

            levelsString.Append(textManager.None);
            levelsString.Append(ArrayDelimiter);

            levelsCodeString.Append(string.Empty);               // Use empty string instead of the None String to avoid no matches
            levelsCodeString.Append(ArrayDelimiter);

            serviceTestsString.Append(string.Empty);
            serviceTestsString.Append(ArrayDelimiter);

            IEnumerable<ItemService> services;

            //If this applies to service levels by group
            if (session.SystemOptions.AlternateServiceTypes)
            {
                // Group-based lookup. The item number is passed only for corporate sessions and is
                // empty otherwise.
                services = serviceHelper.GetItemServices(item.GrpCode, session.IsCorporate ? item.ItemNo : string.Empty);
            }
            else
            {
                services = serviceHelper.GetItemServices(string.Empty, item.ItemNo);

                // Each service overwrites LastServiceDate, so the last one enumerated wins.
                foreach (ItemService i in services)
                {
                    item.LastServiceDate = i.LastService;
                }
            }

            if (serviceLevelsPreSelections != null)
            {
                // Filters by the displayed description, not by code.
                services = services.Where(a => serviceLevelsPreSelections.Contains(a.Description));
            }

            if (services == null)
                throw new NullReferenceException(nameof(services));

            foreach (ItemService service in services)
            {
                // A blank description is replaced by the service-period text plus the code, so the
                // entry is never empty.
                if (string.IsNullOrEmpty(service.Description))
                {
                    levelsString.Append(string.Format("{0} {1}", textManager.ServicePeriod, service.Code));
                }
                else
                {
                    levelsString.Append(service.Description);
                }
                levelsString.Append(ArrayDelimiter);

                levelsCodeString.Append(service.Code);
                levelsCodeString.Append(ArrayDelimiter);

                // A null test code becomes empty so the test list keeps the same positions as the
                // other two.
                serviceTestsString.Append(service.TestCode ?? string.Empty);
                serviceTestsString.Append(ArrayDelimiter);
            }

            State.ServiceLevels = levelsString.ToString();
            State.ServiceLevelCodeList = levelsCodeString.ToString();
            State.ServiceTests = serviceTestsString.ToString();

            // For Plants, the first real service (index 1) is preselected instead of None,
            // provided at least one service survived the filter.
            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Plants && services.Any())
            {
                State.ServiceLevel = 1;
            }
        }

        /// <summary>
        /// Refreshes the test code table through TestCodeHelper, then copies the serialized codes
        /// from its first row. If the table is empty, a new TestCodes object supplies them.
        /// </summary>
        protected virtual void GetTestCodes()
        {
            Helpers.TestCodeHelper.GetTestCodes(session);

            TestCodes testCode = (session.DBData.GetTable<TestCodes>().FirstOrDefault() ?? new TestCodes());

            State.SerializedTestCodes = testCode.SerializedTestCodes;
        }

        /// <summary>
        /// The service code is sent only for a service booking with a level other than None.
        /// AlternateServiceTypes decides whether it goes out as ServiceCode or ServiceType,
        /// matching how GetServiceLevels fetched the services.
        /// </summary>
        protected virtual void CreateTransaction(string newRecId, string serviceLevelCode, bool overrideShortage)
        {
            Transaction t = new Transaction(TransactionType.Book_In);
            t.Parameters.Add(ParameterType.ItemNo, State.ItemNo);
            t.Parameters.Add(ParameterType.Quantity, State.Quantity.ConvertToDouble());
            t.Parameters.Add(ParameterType.StartDate, State.StartDate);
            t.Parameters.Add(ParameterType.EndDate, State.EndDate);
            t.Parameters.Add(ParameterType.DepotCode, session.Depot);
            t.Parameters.Add(ParameterType.UserID, session.Userlicence.Username);
            t.Parameters.Add(ParameterType.BookInType, State.Type);
            t.Parameters.Add(ParameterType.TestCode, State.SelectedTestCode);
            t.Parameters.Add(ParameterType.BookServiceIntoParentDepot, session.MobileSystemOptions.BookServiceIntoParentDepot);

            if (State.Type == TypeService && State.ServiceLevel > 0)
            {
                if (session.SystemOptions.AlternateServiceTypes)
                {
                    t.Parameters.Add(ParameterType.ServiceCode, serviceLevelCode);
                }
                else
                {
                    t.Parameters.Add(ParameterType.ServiceType, serviceLevelCode);
                }
            }

            // Details and the override flag are added only when present. OverrideShortages is sent
            // as 1 when the user accepted a shortage.
            if (!string.IsNullOrWhiteSpace(State.Details))
            {
                t.Parameters.Add(ParameterType.Description, State.Details);
            }

            if (overrideShortage)
            {
                t.Parameters.Add(ParameterType.OverrideShortages, 1);
            }

            t.Parameters.Add(ParameterType.InspRecID, newRecId);

            session.SaveTransaction(t);
        }

        private void CreateLocalRecord(string newRecId, string serviceLevelCode)
        {
            // OnSite is 0 for non-corporate sessions and for bookings that are not on site.
            // On-site corporate bookings get 1 for a repair and 2 for a service.
            var item = new StockItemServiceRecord
            {
                Depot = session.Depot,
                ItemNo = State.ItemNo,
                Details = State.Details,
                StartDate = State.StartDate,
                EndDate = State.EndDate,
                Qty = State.Quantity.ConvertToDouble(),
                GrpCode = State.GroupCode,
                Meter = State.Meter,
                ServiceCode = string.Empty,
                ServiceType = decimal.Zero,
                TestCode = State.SelectedTestCode,
                OnSite = (byte)(session.IsCorporate ? (State.IsOnSiteServiceRepair ? (State.Type == TypeRepair ? 1 : 2) : 0) : 0),
                LastServiceDate = State.LastServiceDate
            };

            // Service
            if (State.Type == TypeService)
            {
                item.Type = StockItemServiceRecord.ServiceTypeEnum.Service;
                item.SRDescription = textManager.InService;
                // Repairs and services at the None level keep ServiceCode empty and ServiceType
                // zero from the initializer.
                if (State.ServiceLevel > 0)
                {
                    if (session.SystemOptions.AlternateServiceTypes)
                    {
                        item.ServiceCode = serviceLevelCode;
                    }
                    else
                    {
                        item.ServiceType = State.ServiceLevel;
                    }
                }
            }
            // Repair
            else
            {
                // Repairs get no SRDescription; only services are labelled with the in-service
                // text.
                item.Type = StockItemServiceRecord.ServiceTypeEnum.Repair;
            }

            item.InspRecId = newRecId;
            session.DBData.Save(item);
        }

        private void RaiseValidationError(ValidationErrorEventArgs.ValidationErrorMessage errorMessage, bool allowShortageOverride)
        {
            // With no subscriber the error is dropped, but Validate still returns false.
            if (ShowValidationError != null)
            {
                ShowValidationError(this, new ValidationErrorEventArgs()
                {
                    MessageEnum = errorMessage,
                    AllowShortageOverride = allowShortageOverride
                });
            }
        }

        private void SaveAction()
        {
            // Records the book-in as a workshop signature action with empty signature bytes and
            // now as both timestamps. The returned mobile record id then tags the photo
            // transactions.
            var details = new SignatureActionHelper.WorkshopSignatureDetails(new byte[0], State.ItemNo, SignatureActionHelper.WorkshopSignatureDetails.WorkshopActionType.ServiceBookIn, string.Empty, string.Empty,
                                                        DateTime.Now, DateTime.Now, true);
            var saveHelper = new SignatureActionHelper(session);
            string mobileRecId = saveHelper.SaveSignatureMobileAction(details);

            SaveActionImages(mobileRecId);
        }

        private void SaveActionImages(string mobileRecId)
        {
            // Photos are found by State.Key, so this must run before Reset replaces State.
            foreach (Photo photo in Photo.GetPhotos(session.DBData, State.Key))
            {
                byte[] imageData = imageLoader.LoadImage(photo.FileName, !session.MobileSystemOptions.PreserveImages);
                if (imageData != null)
                {
                    Transaction t = new Transaction(TransactionType.SavePhoto);
                    t.Binary = imageData;
                    t.Parameters.Add(ParameterType.SessionType, (int)SignatureType.ServiceOrRepair);
                    t.Parameters.Add(ParameterType.ReferenceNo, State.ItemNo);
                    t.Parameters.Add(ParameterType.Description, photo.Notes);
                    t.Parameters.Add(ParameterType.MobileRecID, mobileRecId);

                    session.SaveTransaction(t);
                }
            }
            Photo.DeletePhotos(session.DBData, State.Key);
        }

        /// <summary>
        /// Returns the test code at a level index, e.g. tests "|T1||" give "T1" for index 1 and ""
        /// for index 0. An empty ServiceTests string gives "" for any index, while an index past
        /// the list end throws.
        /// </summary>
        public string GetServiceTest(int serviceCodeLevel)
        {
            var serviceTest = string.Empty;
            if (State.ServiceTests.Length > 0)
            {
                serviceTest = State.ServiceTests.Split(ArrayDelimiter)[serviceCodeLevel];
            }
            return serviceTest;
        }

        protected void RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage errorMessage, bool allowShortageOverride, string itemNo, string statusString, string vStatusString)
        {
            if (ShowCheckStockMessage != null)
            {
                ShowCheckStockMessage(this, new ValidationErrorEventArgs()
                {
                    MessageEnum = errorMessage,
                    AllowShortageOverride = allowShortageOverride,
                    ItemNo = itemNo,
                    StatusString = statusString,
                    VStatusString = vStatusString
                });
            }
        }

        protected void RaiseShowOnSiteTypes()
        {
            ShowOnSiteTypes?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Runs only for corporate sessions that are online; every other session passes. When
        /// loading is true, on-site details from the result are copied into State and
        /// ShowOnSiteTypes may be raised.
        /// </summary>
        public bool CheckStockAvailability(bool loading = false)
        {
            if (session.IsCorporate && session.Online)
            {
                CommonData.TransactionClasses.ResultDTos.CheckStockMobileResult stockCheck = availabilityHelper.CheckStockAvailability(State.ItemNo,
                    State.Quantity.ConvertToDouble(), State.StartDate, State.EndDate, string.Empty, false, false, State.DepotOverride, true, loading);

                if (stockCheck != null)
                {
                    // Any result code other than 1 goes through the branches below, checked in
                    // order.
                    if (stockCheck.CheckStockResult != 1)
                    {
                        // Though these chekstock results do cover the 'StockNotInCurrentDepot' Establishment Setting option, it has been decided that a call
                        // should not be made to ChkStock_StockLocationRequired and that NOS should be returned at this point if 'StockNotInCurrentDepot'
                        // is set to false.

                        if (stockCheck.CheckStockResultEnum == CheckStockEnums.CheckStockResult.ItemNotFoundInCorrectLocation &&
                            stockCheck.ItemAvailableForOnSiteServRep == false)
                        {
                            if (loading)
                            {
                                State.OnSiteContNo = stockCheck.OnHireContNo;
                                State.ItemCurrDepot = stockCheck.CurrDepot;
                                State.IsOnSiteServiceRepair = stockCheck.ItemAvailableForOnSiteServRep;
                            }

                            // Unlike the other failures, this one sets StockChecked. A later
                            // Validate therefore skips the check and passes, and this message is
                            // the only one sent with AllowShortageOverride true.
                            State.StockChecked = true;
                            RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage.NoStockButCanOverrideShortage,
                                true, State.ItemNo, stockCheck.StockStatusString, stockCheck.StockVStatusString);
                            return false;
                        }
                        else if (stockCheck.CheckStockResultEnum == CheckStockEnums.CheckStockResult.ItemNotFound)
                        {
                            RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage.StockItemNotFound, false, State.ItemNo,
                                stockCheck.StockStatusString, stockCheck.StockVStatusString);
                            return false;
                        }
                        else if (stockCheck.CheckStockResultEnum == CheckStockEnums.CheckStockResult.UniqueAndQtyMoreThanOneOrZero)
                        {
                            RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage.UniqueAndQtyMoreThanOneOrZero, false, State.ItemNo,
                                stockCheck.StockStatusString, stockCheck.StockVStatusString);
                            return false;
                        }
                        else if (stockCheck.CheckStockResultEnum == CheckStockEnums.CheckStockResult.OKWithMessageUniqueItemMustBeInUsersDepot
                            && stockCheck.ItemAvailableForOnSiteServRep == false)
                        {
                            RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage.UniqueItemMustBeInUsersDepot, false, State.ItemNo,
                                stockCheck.StockStatusString, stockCheck.StockVStatusString);
                            return false;
                        }
                        else if (stockCheck.CheckStockResultEnum == CheckStockEnums.CheckStockResult.ItemAlreadyInServiceOrRepair)
                        {
                            RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage.ItemNotInCurrentLoggedInDepot, false, State.ItemNo,
                                stockCheck.StockStatusString, stockCheck.StockVStatusString);
                            return false;
                        }
                        else if (stockCheck.ItemAvailableForOnSiteServRep == true)
                        {
                            if (loading)
                            {
                                State.OnSiteContNo = stockCheck.OnHireContNo;
                                State.ItemCurrDepot = stockCheck.CurrDepot;
                                State.IsOnSiteServiceRepair = true;
                                RaiseShowOnSiteTypes();
                            }
                            State.StockChecked = true;
                            return true;
                        }
                        else if (State.Unique == false)
                        {
                            if (stockCheck.CheckStockResultEnum == CheckStockEnums.CheckStockResult.OKWithMessageQuantityLessThanMinQty
                                || stockCheck.CheckStockResultEnum == CheckStockEnums.CheckStockResult.OKWithMessageQuantityNotAvailable
                                || stockCheck.CheckStockResultEnum == CheckStockEnums.CheckStockResult.OKWithMessageQuantityNotAvailableButCanOrder)
                            {
                                RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage.InsufficientStock, false, State.ItemNo,
                                        stockCheck.StockStatusString, stockCheck.StockVStatusString);
                                return false;
                            }
                            else
                            {
                                RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage.StockShortage, false, State.ItemNo,
                                        stockCheck.StockStatusString, stockCheck.StockVStatusString);
                                return false;
                            }
                        }
                        else
                        {
                            RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage.StockShortage, false, State.ItemNo,
                                stockCheck.StockStatusString, stockCheck.StockVStatusString);
                            return false;
                        }
                    }
                    else if (stockCheck.ItemAvailableForOnSiteServRep == true)
                    {
                        if (loading)
                        {
                            State.OnSiteContNo = stockCheck.OnHireContNo;
                            State.ItemCurrDepot = stockCheck.CurrDepot;
                            State.IsOnSiteServiceRepair = true;
                            RaiseShowOnSiteTypes();
                        }
                        State.StockChecked = true;
                        return true;
                    }
                }

                // Passing results, including a null result from the helper, record the item's
                // current depot, empty when unknown. Setting StockChecked stops Validate from
                // repeating the check.
                State.ItemCurrDepot = stockCheck?.CurrDepot ?? string.Empty;
                State.StockChecked = true;
                return true;
            }
            return true;
        }

        /// <summary>
        /// Delegates to the service helper, which takes no item argument here.
        /// </summary>
        public DateTime? GetLastServiceDate()
        {
            return serviceHelper.GetLastServiceDate();
        }
    }
}

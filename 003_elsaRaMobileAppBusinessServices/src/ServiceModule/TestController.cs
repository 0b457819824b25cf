/*
 * Runs a test form for an item: a TestFormState holds the selected item, the test definition, the
 * result lines and the overall result. Initialize restores that state from the app database and
 * rebuilds its JSON-backed fields, and SaveState writes them back. SearchForItem and SearchForTest
 * fill the state, and LoadTest builds result lines from the definition; once both an item number
 * and a test code are set, the form moves to the test screen. Each change to a line result
 * recomputes the overall result and tells the UI through events. Validate and SaveTest check
 * completeness and signatures, then queue a SAVE_TEST_V5 transaction, signature actions and
 * images, and save a local TestResult record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.Zebra;
using elsaRa.Mobile.Common.Resources;
using Zebra.Sdk.Comm;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    /// <summary>
    /// The UI talks to this controller only by calling its public methods and handling its events;
    /// every Raise helper does nothing when no handler is attached.
    /// </summary>
    public class TestController : IItemSearch, IToggleResultController, ISignatureController<TestFormState>, IMultiImageLineController<TestResultLine>
    {
        #region Instance Fields

        /// <summary>
        /// Helpers are protected so derived controllers can use them; the constructor rejects null
        /// for each one.
        /// </summary>
        protected ITestHelper testHelper;
        protected IItemHelper itemHelper;
        protected ITestTextManager textManager;
        protected IImageLoader imageLoader;
        /// <summary>
        /// Used only to look up the service record and its description in
        /// LoadTestFromServiceRecord.
        /// </summary>
        private readonly IServiceHelper serviceHelper;
        /// <summary>
        /// Copied into State.OnSiteServiceRepair on every Initialize, so the value given to the
        /// constructor replaces any stored value.
        /// </summary>
        private readonly int onSite;
        #endregion

        #region Public members
        /// <summary>
        /// Raised when the form's state is changed
        /// </summary>
        public event EventHandler FormStateChanged;

        /// <summary>
        /// Raised in order to show a message
        /// </summary>
        public event EventHandler<EventArgClasses.ShowMessageEventArgs> ShowMessage;

        /// <summary>
        /// Raised when is show he incomplete job question
        /// </summary>
        public event EventHandler<EventArgs> ShowIncompleteJobQuestion;

        /// <summary>
        /// Raised to show the advanced custom search form
        /// </summary>
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        /// <summary>
        /// Raised to show the advanced custom search form
        /// </summary>
        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchTest;

        /// <summary>
        /// Raised to show results activity
        /// </summary>
        public event EventHandler ShowResults;

        /// <summary>
        /// Raised to show the photo activity
        /// </summary>
        public event EventHandler<TestResultLine> ShowPhotoActivity;

        /// <summary>
        /// Raised when the overall result has been updated.
        /// </summary>
        public event EventHandler UpdateOverallResult;

        /// <summary>
        /// Raised when it's time to get a bluetooth printer
        /// </summary>
        public event EventHandler GetPrinters;

        /// <summary>
        /// Raised when a different device has already signed on and the app needs to log out
        /// </summary>
        public event EventHandler KickUserFromTest;

        /// <summary>
        /// Raised when the test dropdown needs to be updated
        /// </summary>
        public event EventHandler UpdateTestsDropdown;

        /// <summary>
        /// Raised to update the ShortDescVisibility dropdown
        /// </summary>
        public event EventHandler UpdateShortDescVisibility;

        /// <summary>
        /// Raised to close the keyboard
        /// </summary>
        public event EventHandler CloseKeyboard;


        /// <summary>
        /// A null State, TestDefinition or options list makes the lifted comparison false, so the
        /// property is false in those cases and true only when at least one custom overall option
        /// exists.
        /// </summary>
        public bool UseCustomOverallResult
        {
            // When true, SetOverallResult and the index-based line update leave OverallResult
            // alone, and SaveTest takes the overall result from the selected custom overall
            // option.
            get => State?.TestDefinition?.CustomOverallResultOptions?.Count > 0;
        }

        /// <summary>
        /// True as soon as any single line has custom options; GetResults and AllTestsCarriedOut
        /// then treat every line by its custom option index. It needs State.Results and each line's
        /// CustomResultOptions to be non-null.
        /// </summary>
        public bool UseCustomLineResult
        {
            get => (State.Results.Where(a => a.CustomResultOptions.Count > 0).Any());
        }

        /// <summary>
        /// Getter for SkipText
        /// </summary>
        public string SkipText { get; }

        public IAppServices Session { get; set; }
        public Action<bool> CompleteActivity { get; set; }
        public bool FromLogin { get; set; }
        public string testDateString { get; set; }

        /// <summary>
        /// Read from the options on each access; it decides whether Validate checks names and
        /// signatures and whether SaveTest creates signature actions.
        /// </summary>
        public bool CaptureSignature => Session.MobileSystemOptions.TestSignature;

        /// <summary>
        /// Counts photos in the data database whose ParentKey equals the line's Key.
        /// </summary>
        public int GetListItemPhotoCount(TestResultLine item)
        {
            return Session.DBData.GetTable<Photo>().Count(x => x.ParentKey == item.Key);
        }

        public void ShowPhotoActivityForListItem(TestResultLine item)
        {
            ShowPhotoActivity?.Invoke(this, item);
        }

        /// <summary>
        /// Set by ValidatePassedTests: true only when the message it returns asks whether to
        /// continue with a failed test rather than blocking the save.
        /// </summary>
        public bool ValidateTestReturnQuestion { get; set; }

        /// <summary>
        /// ValidatePassedTests checks this for WorkshopJob, which changes whether a failed test on
        /// customer equipment needs a question.
        /// </summary>
        public TestFormState.ParentTestScreen ParentTestScreen { get; set; }

        /// <summary>
        /// Gets the state of the form.
        /// </summary>
        public virtual TestFormState State { get; private set; } = new TestFormState();
        #endregion

        #region Constructor
        /// <summary>
        /// Every dependency except onSite is required; a null one throws ArgumentNullException
        /// before anything else is set. State starts as an empty TestFormState until Initialize
        /// replaces it.
        /// </summary>
        public TestController(IAppServices session, IImageLoader imageLoader, ITestHelper testHelper, IItemHelper itemHelper, IServiceHelper serviceHelper, ITestTextManager textManager, Action<bool> completeActivity, int onSite = 0)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            this.testHelper = testHelper ?? throw new ArgumentNullException(nameof(testHelper));
            this.itemHelper = itemHelper ?? throw new ArgumentNullException(nameof(itemHelper));
            this.serviceHelper = serviceHelper ?? throw new ArgumentNullException(nameof(serviceHelper));
            this.textManager = textManager ?? throw new ArgumentNullException(nameof(textManager));
            this.imageLoader = imageLoader ?? throw new ArgumentNullException(nameof(imageLoader));
            CompleteActivity = completeActivity ?? throw new ArgumentNullException(nameof(completeActivity));
            // Fixed for the controller's lifetime: office sessions get the office skip text, all
            // others the corporate one.
            SkipText = Session.IsOffice ? textManager.GetSkipOffice() : textManager.GetSkipCorporate();
            this.onSite = onSite;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public virtual void Initialize()
        {
            // Replaces the State object, so anything holding the previous State still sees the old
            // values; the result lines are loaded separately and attached afterwards.
            State = Session.DBApp.LoadSingle<TestFormState>();
            State.Results = Session.DBApp.LoadAll<TestResultLine>();

            // These string fields are written by SaveState. Each one is turned back into its
            // object form only when the stored string is non-null; a stored "null" string gives
            // back a null list.
            if (State.SerializedServiceInfoList != null)
            {
                State.ServiceInfoList = JsonConvert.DeserializeObject<List<ServiceInfo>>(State.SerializedServiceInfoList);
            }

            if (State.SerializedSelectedServiceInfo != null)
            {
                State.SelectedServiceInfo = JsonConvert.DeserializeObject<ServiceInfo>(State.SerializedSelectedServiceInfo);
            }

            if (State.SerializedDropDownTestCodes != null)
            {
                State.DropDownTestCodes = JsonConvert.DeserializeObject<List<string>>(State.SerializedDropDownTestCodes);
            }

            if (State.TestDefinitionCode != null)
            {
                // The definition itself is fetched again by its stored code rather than read from
                // storage; this call passes true, where SearchForTest passes false.
                State.TestDefinition = testHelper.GetTestDefinition(State.TestDefinitionCode, true);
            }

            if (State.ItemNo != null)
            {
                // The item is fetched again by number through the one-argument overload, without
                // the session depot that SearchForItem passes.
                State.Item = itemHelper.GetItem(State.ItemNo);
            }

            foreach (TestResultLine line in State.Results)
            {
                // Lines with a blank serialized string keep whatever CustomResultOptions they were
                // loaded with.
                if (!String.IsNullOrWhiteSpace(line.CustomSerializedResultOptions))
                {
                    line.CustomResultOptions = JsonConvert.DeserializeObject<List<LineCustomResult>>(line.CustomSerializedResultOptions);
                }
            }
            if (State.TestDefinition != null)
            {
                // Rebuilds the custom overall options from the serialized string on the definition
                // just fetched, because UseCustomOverallResult and SaveTest read the list, not the
                // string.
                State.TestDefinition.CustomOverallResultOptions = JsonConvert.DeserializeObject<List<OverallCustomResult>>(State.TestDefinition.CustomSerializedOverallResultOptions);
            }

            State.OnSiteServiceRepair = onSite;
        }

        /// <summary>
        /// Updates the result based on selected option.
        /// </summary>
        /// <param name="selectedOption">The selected option.</param>
        /// <param name="resultLine">The result line.</param>
        /// <param name="UpdateOverallResult"></param>
        public void UpdateResultBasedOnSelectedOption(string selectedOption, TestResultLine resultLine, bool UpdateOverallResult = true)
        {
            // Empty text clears the line, text equal to the line's ExtendedFailResult fails it,
            // and any other text passes it. For example, with ExtendedFailResult "No", "No" gives
            // Fail and "Yes" gives Pass; null is not string.Empty, so it is compared with
            // ExtendedFailResult like any other value.
            if (selectedOption == string.Empty)
            {
                resultLine.Result = ResultEnum.NoResult;
            }
            else if (selectedOption == resultLine.ExtendedFailResult)
            {
                resultLine.Result = ResultEnum.Fail;
            }
            else
            {
                resultLine.Result = ResultEnum.Pass;
            }

            // This bool parameter hides the event of the same name inside the method. Passing
            // false changes only the line and leaves OverallResult and the UI untouched.
            if (UpdateOverallResult)
            {
                SetOverallResult();

                RaiseUpdateOverallResult();
            }
        }

        /// <summary>
        /// Updates the custom result based on selected option.
        /// </summary>
        /// <param name="resultLine">The result line.</param>
        /// <param name="selectedOption">The selected option.</param>
        /// <param name="UpdateOverallResult"></param>
        public void UpdateCustomResultBasedOnSelectedOption(TestResultLine resultLine, string selectedOption, bool UpdateOverallResult = true)
        {
            // Same mapping as the text-based variant, but the fail option is the literal code "F"
            // instead of the line's ExtendedFailResult.
            if (selectedOption == string.Empty)
            {
                resultLine.Result = ResultEnum.NoResult;
            }
            else if (selectedOption == "F")
            {
                resultLine.Result = ResultEnum.Fail;
            }
            else
            {
                resultLine.Result = ResultEnum.Pass;
            }

            if (UpdateOverallResult)
            {
                SetOverallResult();

                RaiseUpdateOverallResult();
            }
        }

        /// <summary>
        /// Updates the custom result based on selected option.
        /// </summary>
        /// <param name="resultLine">The result line.</param>
        /// <param name="position"></param>
        public virtual void UpdateCustomResultBasedOnSelectedOption(TestResultLine resultLine, int position)
        {
            // Stores the chosen index first so the recalculation below includes this line.
            resultLine.CustomResultOptionIndex = position;
            // With custom overall options nothing is recalculated here; SaveTest works out the
            // overall result from the overall option. This path does not call SetOverallResult, so
            // neither the approval step nor UpdateShortDescVisibility runs.
            if (!UseCustomOverallResult)
            {
                // Fail when any line's selected option has Result "F" or any line's index is 0 or
                // less. For example, indices 2, 1, 3 where option 3 is "F" give Fail, and indices
                // 2, 0, 1 give Fail because of the 0. The first check reads each line's selected
                // option, so each index must be a valid position in that line's list.
                State.OverallResult = (State.Results.Where(a => a.CustomResultOptions[a.CustomResultOptionIndex].Result == "F").Any() || State.Results.Where(a => a.CustomResultOptionIndex <= 0).Any()) ? TestFormState.OverallResultEnum.Fail : TestFormState.OverallResultEnum.Pass;
                RaiseUpdateOverallResult();
            }
        }

        /// <summary>
        /// Updates the custom overall result based on selected option.
        /// </summary>
        /// <param name="position"></param>
        public void UpdateCustomOverallResult(int position)
        {
            // Only records the choice; SaveTest reads this index to derive the overall result and
            // the overall result text.
            State.TestDefinition.CustomOverallResultOptionIndex = position;
        }

        /// <summary>
        /// Handles the new notes.
        /// </summary>
        /// <param name="notes">The notes.</param>
        /// <param name="key">The key.</param>
        public void HandleNewNotes(string notes, string key)
        {
            // Lines are matched on Key; a key that matches no line is ignored without any message.
            TestResultLine resultLine = State.Results.Where(a => a.Key == key).FirstOrDefault();
            if (resultLine != null)
            {
                resultLine.ExtendedTestResNotes = notes;
            }
        }

        /// <summary>
        /// Raises the get printers.
        /// </summary>
        public void RaiseGetPrinters()
        {
            GetPrinters?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Raises the show incomplete job question.
        /// </summary>
        public void RaiseShowIncompleteJobQuestion()
        {
            ShowIncompleteJobQuestion?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Raises the kicked user.
        /// </summary>
        public void RaiseKickUserFromTest()
        {
            KickUserFromTest?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Searches for item.
        /// </summary>
        /// <param name="itemNo">The item no.</param>
        /// <returns></returns>
        public virtual bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            // Stays false on both paths; a failed lookup is reported through the
            // ShowAdvancedSearchItem event, not through the return value.
            bool raiseAdvancedSearch = false;

            // Stored before the lookup, so the typed text is kept even when no item is found.
            State.ItemSearchText = itemNo;
            // Looks the item up within the session depot; the override flag is passed straight
            // through to the item helper.
            var item = this.itemHelper.GetItem(itemNo, Session.Depot, overrideConfiguredSearch: overrideConfiguredSearch);
            if (item != null)
            {
                State.ItemNo = item.ItemNo;
                State.Item = item;
                // Meter and OriginalMeter start equal, so any later difference between them
                // reflects an edit on the form.
                State.Meter = item.Meter.ConvertToDouble();
                State.OriginalMeter = item.Meter.ConvertToDouble();

                // Moves to the test screen only if a test code is already set, so loading the test
                // before or after the item both reach the test screen.
                SetStateTest();

                if (Session.IsCorporate)
                {
                    // A non-empty CustomerCode marks customer equipment and a null or empty one
                    // marks own equipment; outside corporate sessions the flag is left unchanged.
                    // ValidatePassedTests uses this flag.
                    State.IsCustomerEquipment = ((item.CustomerCode?.Length > 0) ? true : false);

                }

                // The drop-down codes are fetched only when the option is on and both group code
                // and item number are non-blank. State is saved right away so the codes persist in
                // SerializedDropDownTestCodes before the UI is told to refresh.
                if (Session.MobileSystemOptions.TestDropDown && !String.IsNullOrWhiteSpace(item.GrpCode) && !String.IsNullOrWhiteSpace(item.ItemNo))
                {
                    State.DropDownTestCodes = GetTestCodes(item.GrpCode, item.ItemNo);
                    SaveState();
                    RaiseUpdateTestDropdown();
                }
            }
            else
            {
                RaiseShowAdvancedSearchItem(itemNo);
            }

            return raiseAdvancedSearch;
        }

        /// <summary>
        /// Sends the item number and group code in a GET_EXTENDED_TEST_DEF transaction and reads
        /// the reply's DataString as a JSON list of test codes.
        /// </summary>
        protected List<string> GetTestCodes(string GrpCode, string ItemNo)
        {
            var parameters = new GetExtendedTestDefParameters()
            {
                ItemNo = ItemNo,
                Code = GrpCode
            };

            // Offline sessions, a null result, an unsuccessful result or a null DataString all
            // fall through to an empty list.
            if (Session.Online)
            {
                var r = Session.ExecuteTransaction(TransactionType.GET_EXTENDED_TEST_DEF, parameters);

                if (r != null && r.Success && r.DataString != null)
                {
                    return JsonConvert.DeserializeObject<List<string>>(r.DataString);
                }
            }

            return new List<string>();
        }

        /// <summary>
        /// Searches for test.
        /// </summary>
        /// <param name="searchText">The search text.</param>
        /// <param name="raiseAdvancedSearch"></param>
        /// <returns></returns>
        public virtual bool SearchForTest(string searchText, bool raiseAdvancedSearch = true)
        {
            // Like SearchForItem, the returned flag is false on every path; a missed lookup is
            // reported through the ShowAdvancedSearchTest event.
            bool showAdvancedSearch = false;

            State.TestSearchText = searchText;

            // Passes false as the second argument, where Initialize passes true for the same
            // lookup.
            TestDefinition test = testHelper.GetTestDefinition(searchText, false);

            if (test != null)
            {
                LoadTest(test, searchText);
                return showAdvancedSearch;
            }

            // Callers can pass false to let an unmatched code fail without opening the advanced
            // search form.
            if (raiseAdvancedSearch)
            {
                RaiseShowAdvancedSearchTest(searchText);
            }

            return showAdvancedSearch;
        }

        /// <summary>
        /// Saves the state.
        /// </summary>
        public virtual void SaveState()
        {
            // The reverse of Initialize: each object-valued field is copied into its string
            // companion before the flush, because only those strings are read back on restore. A
            // null list is written as the text "null" and comes back as null.
            State.SerializedServiceInfoList = JsonConvert.SerializeObject(State.ServiceInfoList);
            State.SerializedSelectedServiceInfo = JsonConvert.SerializeObject(State.SelectedServiceInfo);
            State.SerializedDropDownTestCodes = JsonConvert.SerializeObject(State.DropDownTestCodes);

            foreach (TestResultLine line in State.Results)
            {
                line.CustomSerializedResultOptions = JsonConvert.SerializeObject(line.CustomResultOptions);
            }

            if (State.TestDefinition != null)
            {
                State.TestDefinition.CustomSerializedOverallResultOptions = JsonConvert.SerializeObject(State.TestDefinition.CustomOverallResultOptions);
            }

            // The form state and the result lines are flushed separately, and both go to the app
            // database, which is the one Initialize loads from.
            Session.DBApp.FlushSingle(State);
            Session.DBApp.Flush(State.Results);
        }

        /// <summary>
        /// Gets the email addresses.
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetEmailAddresses()
        {
            // Returns a new, empty list here; the method is virtual, so a derived controller can
            // supply addresses.
            return new List<string>();
        }

        /// <summary>
        /// Loads the test.
        /// </summary>
        /// <param name="test">The test.</param>
        protected virtual void LoadTest(TestDefinition test, string searchText)
        {
            // Captured before the overwrite below, so the code can tell whether stored lines
            // belong to the test being loaded.
            var previousTestCode = State.TestDefinitionCode;
            State.TestDefinition = test;
            State.TestDefinitionCode = test.Code;
            // Each load stamps the current user as tester and the current time as the test date,
            // replacing earlier values.
            State.Tester = Session.Userlicence.Username;
            State.Date = DateTime.Now;
            State.ServiceType = test.PeriodType;
            State.ServiceDescription = test.PeriodName;
            State.RequiresApproval = test.RequiresApproval;

            try
            {
                // Stored lines are reused when present for the same test, so lines saved for the
                // form survive reloading the test. New lines are built from the definition when
                // none are stored, the stored lines belong to another test, or the load throws.
                State.Results = Session.DBApp.LoadAll<TestResultLine>();
                if (!State.Results.Any() || previousTestCode != test.Code)
                {
                    State.Results = test.Lines.Select(a => new TestResultLine(a)).ToList();
                }
            }
            catch (Exception)
            {
                State.Results = test.Lines.Select(a => new TestResultLine(a)).ToList();
            }

            // SetStateTest raises FormStateChanged before SetOverallResult runs, so the
            // recalculated overall result is signalled only through UpdateShortDescVisibility.
            SetStateTest();
            SetOverallResult();
        }

        /// <summary>
        /// Sets the link and parent transaction before the lookup, so SaveTest sends them as Recid
        /// and uses them for the parent date update. The searches use the record's own item number
        /// and test code, not the testCode argument.
        /// </summary>
        public void LoadTestFromServiceRecord(string historyRecId, string itemNo, string testCode, int parentTransactionId)
        {
            State.LinkRecId = historyRecId;
            State.ParentTransactionId = parentTransactionId;
            var record = serviceHelper.GetItemServiceRecord(itemNo, Session.Depot, historyRecId, false, false).FirstOrDefault();
            if (record != null)
            {
                SearchForItem(record.ItemNo);
                SearchForTest(record.TestCode);
                // A non-zero service type on the record replaces the one LoadTest took from the
                // definition. For example, type 3 sets ServiceType to 3 and fetches the
                // description for "3" in the record's group code.
                if (record.ServiceType != 0)
                {
                    State.ServiceType = Convert.ToInt32(record.ServiceType);
                    State.ServiceDescription = serviceHelper.GetServiceDescription(record.ServiceType.ToString(), record.GrpCode);
                }

                RaiseStateChanged();

            }
            else
            {
                // With no matching record the whole form is cleared, including the LinkRecId and
                // ParentTransactionId set above.
                Reset();
            }
        }

        /// <summary>
        /// Job links are stored first so SaveTest and SaveTestResult can send them. The item is
        /// searched before the test, so loading the test finds the item number already set and
        /// moves to the test screen.
        /// </summary>
        public void LoadTestFromJob(string jobNo, string linkRecId, string itemNo, string testCode, int parentTransactionId, string jobWizardFormStateTestKey)
        {
            State.JobNo = jobNo;
            State.ParentTransactionId = parentTransactionId;
            State.LinkRecId = linkRecId;
            State.JobWizardFormStateTestKey = jobWizardFormStateTestKey;

            SearchForItem(itemNo);
            SearchForTest(testCode);
        }

        /// <summary>
        /// Raises the state changed.
        /// </summary>
        public void RaiseStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Toggles the result.
        /// </summary>
        /// <param name="position">The position.</param>
        public void ToggleResult(int position)
        {
            // Positions outside the list are ignored, with no recalculation and no event.
            if (position >= 0 && position < State.Results.Count)
            {
                TestResultLine result = State.Results[position];

                // Cycles NoResult, Pass, Fail, Repaired, then NA for corporate sessions or back to
                // NoResult for others; NA returns to NoResult. For example, four taps on a new
                // line in a corporate session reach NA and a fifth clears it.
                switch (result.Result)
                {
                    case ResultEnum.NoResult:
                        result.Result = ResultEnum.Pass;
                        break;
                    case ResultEnum.Pass:
                        result.Result = ResultEnum.Fail;
                        break;
                    case ResultEnum.Fail:
                        result.Result = ResultEnum.Repaired;
                        break;
                    case ResultEnum.Repaired:
                        if (Session.IsCorporate)
                        {
                            result.Result = ResultEnum.NA;
                        }
                        else
                        {
                            result.Result = ResultEnum.NoResult;
                        }
                        break;
                    case ResultEnum.NA:
                        result.Result = ResultEnum.NoResult;
                        break;

                }

                SetOverallResult();

                RaiseStateChanged();
            }
        }

        /// <summary>
        /// Gets the colour dates.
        /// </summary>
        /// <returns></returns>
        public List<string> GetColourDates()
        {
            // Reads the whole colour palette table into memory and formats each due date with the
            // current culture's short date pattern.
            return Session.DBData.GetTable<ServiceColourPalette>().ToList().Select(a => a.DueDate.ToShortDateString()).ToList();
        }

        /// <summary>
        /// Gets the colours.
        /// </summary>
        /// <returns></returns>
        public List<decimal> GetColours()
        {
            return Session.DBData.GetTable<ServiceColourPalette>().ToList().Select(a => a.Colour).ToList();
        }

        /// <summary>
        /// Gets the service codes.
        /// </summary>
        /// <returns></returns>
        public List<string> GetServiceCodes()
        {
            // Returns an empty list when there is no state or no service info list, so callers
            // never need a null check for those cases.
            List<string> testCodes = new List<string>();

            if (State?.ServiceInfoList != null)
            {
                testCodes = State.ServiceInfoList.Select(a => a.ServiceCode).ToList();
            }

            return testCodes;
        }

        public List<string> GetTestCodesForDropDown()
        {
            List<string> testCodes = new List<string>();

            if (State?.DropDownTestCodes != null)
            {
                // Returns the list held in State itself, so changing it changes
                // State.DropDownTestCodes.
                testCodes = State.DropDownTestCodes;
            }

            return testCodes;
        }

        /// <summary>
        /// Accepts this instance.
        /// </summary>
        public void PassAll()
        {
            // Only Result is set; custom option indices are left as they were, so when custom line
            // results are in use GetResults still reports each line's chosen option.
            foreach (TestResultLine result in State.Results)
            {
                result.Result = ResultEnum.Pass;
            }

            // Every line is set to Pass and the overall result is set to Pass, then the approval
            // step in SetOverallResult is applied.
            State.OverallResult = TestFormState.OverallResultEnum.Pass;
            // When custom overall options are in use, SetOverallResult leaves OverallResult alone,
            // so the Pass assigned above stays.
            SetOverallResult();

            RaiseStateChanged();
        }

        /// <summary>
        /// Sets the result text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="position">The position.</param>
        public void SetResultText(string text, int position)
        {
            // An out-of-range position is ignored without raising any event.
            if (position >= 0 && position < State.Results.Count)
            {
                State.Results[position].ResultText = text;
            }
        }

        /// <summary>
        /// Gets the overall result list.
        /// </summary>
        /// <returns></returns>
        public string[] GetOverallResultList()
        {
            return textManager.GetOverallResultList();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // A new, empty state is flushed straight away, so a later Initialize restores an empty
            // form rather than the previous test.
            State = new TestFormState();
            State.Results = new List<TestResultLine>();
            Session.DBApp.FlushSingle(State);
            Session.DBApp.Flush(State.Results);
            RaiseStateChanged();
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns></returns>
        protected virtual string ValidatePassedTests()
        {
            // Returns an empty string when the save may go ahead, a question when a failed test
            // may be kept, or a blocking message.
            string validateString = string.Empty;

            // Cleared on every call so a question from an earlier validation does not carry over.
            ValidateTestReturnQuestion = false;

            // Determine if a failed test can be saved and ignored.
            if ((Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.HireBook) && !Session.MobileSystemOptions.MultipleTestsatBookout
                && State.LinkRecId != null && State.OverallResult != TestFormState.OverallResultEnum.Pass
                && State.OverallResult != TestFormState.OverallResultEnum.AwaitingApproval)
            {
                // Can continue regardless of whether a test has failed
                if (Session.ElsaRaUserOptionsCorporate.UserCanReturnFailedOwnEquip && (State.IsCustomerEquipment == false) || (Session.ElsaRaUserOptionsCorporate.UserCanReturnFailedCustEquipFromWSJ && (State.IsCustomerEquipment && ParentTestScreen == TestFormState.ParentTestScreen.WorkshopJob)))
                {
                    // A permitted failure needs no question when the form was opened from a
                    // workshop job, so the save continues silently. Because && binds tighter than
                    // ||, the permission above is own equipment with UserCanReturnFailedOwnEquip,
                    // or customer equipment from a workshop job with
                    // UserCanReturnFailedCustEquipFromWSJ.
                    if (ParentTestScreen != TestFormState.ParentTestScreen.WorkshopJob)
                    {
                        validateString = textManager.GetFailedTestContinue();
                        ValidateTestReturnQuestion = true;
                    }
                }

                // Item must have passed its inspection
                else
                {
                    validateString = textManager.GetTestMustBePassedString();
                }
            }

            return validateString;
        }

        /// <summary>
        /// Each later check overwrites the message, so only the last failing check is reported. In
        /// priority order these are the customer signature, the employee signature, the customer
        /// name, then the mandatory lines, then ValidatePassedTests. For example, missing mandatory
        /// lines plus a missing employee signature return only the signature message.
        /// </summary>
        public virtual string Validate()
        {
            String validateString = string.Empty;

            //Validate that none of the mandatory tests have failed or are awaiting
            validateString = ValidatePassedTests();
            // If all tests have been carried out, overall result must be pass
            List<String> compulsoryTestsIncomplete = Session.MobileSystemOptions.MandatoryTestResultsDescriptions
                ? State.Results.Where(a => a.MandatoryResult && (a.Result == ResultEnum.NoResult || String.IsNullOrWhiteSpace(a.ResultText))).Select(a => a.Name).ToList()
                : State.Results.Where(a => a.MandatoryResult && (a.Result == ResultEnum.Repaired || a.Result == ResultEnum.NoResult)).Select(a => a.Name).ToList();

            if (compulsoryTestsIncomplete.Count > 0)
            {
                validateString = textManager.GetMandatoryResultsText(compulsoryTestsIncomplete);
            }

            if (this.CaptureSignature)
            {
                if (string.IsNullOrEmpty(State.CustomerName))
                {
                    validateString = textManager.ValidateCustomerName();
                }

                if (State.EmployeeSignature == null)
                {
                    validateString = textManager.ValidateEmployeeSignature();
                }

                // The customer signature is required only when two signatures are configured;
                // otherwise only the customer name and employee signature are checked.
                if ((State.CustomerSignature == null) && Session.MobileSystemOptions.TwoSignatures)
                {
                    validateString = textManager.ValidateCustomerSignature();
                }
            }

            return validateString;
        }

        /// <summary>
        /// Gets the signature text.
        /// </summary>
        /// <returns></returns>
        public string GetSignatureText()
        {
            return string.Empty;
        }

        /// <summary>
        /// Saves the test.
        /// </summary>
        public virtual bool SaveTest()
        {
            // Stops before anything is sent. The user sees a warning and the method returns false,
            // so nothing is queued or stored locally.
            if (!(AllTestsCarriedOut()))
            {
                string message = textManager.NotAllTestsComplete();
                this.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, message);
                return false;
            }

            //// OLD transaction
            // Having results as an param would be a pain with parsing so instead we are just passing JSON as the results array
            var jsonResults = JsonConvert.SerializeObject(GetResults());
            // The new record id is kept in State.MobileRecid, where GetTestTag reads it later; the
            // signature actions and images for this save are linked to the same id.
            var newRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
            State.MobileRecid = newRecId;
            // Two copies of the overall result are kept: one is sent as is, and the SSR copy maps
            // an integer value of 0 to 2 in corporate sessions. For example, a result with value 0
            // in a corporate session sends OverallPassFail 0 and OverallPassFailSSR 2.
            var overallPassFail = (int)State.OverallResult;
            var SSrOverallPassFail = (int)State.OverallResult;
            if (Session.IsCorporate && ((int)State.OverallResult == 0)) SSrOverallPassFail = 2;
            if (this.UseCustomOverallResult)
            {
                // The custom overall option replaces State.OverallResult just before the save.
                // Only "F" maps to Fail; every other option maps to Pass. overallPassFail and
                // SSrOverallPassFail are both re-read from it.
                State.OverallResult = (State.TestDefinition.CustomOverallResultOptions[State.TestDefinition.CustomOverallResultOptionIndex].Result == "F" ? TestFormState.OverallResultEnum.Fail : TestFormState.OverallResultEnum.Pass);
                overallPassFail = (int)State.OverallResult;
                SSrOverallPassFail = (Session.IsCorporate && overallPassFail == 0) ? 2 : overallPassFail;
            }
            string overallPassFailText = string.Empty;
            // The selected option's name is sent as text only when the custom overall index is
            // above 1; indices 0 and 1 send empty text. For example, index 2 sends the third
            // option's Name.
            if (this.UseCustomOverallResult && (State.TestDefinition.CustomOverallResultOptionIndex > 1))
            {
                overallPassFailText = State.TestDefinition.CustomOverallResultOptions[State.TestDefinition.CustomOverallResultOptionIndex].Name;
            }

            // Most parameters read State.Item and State.TestDefinition directly, so both must be
            // set before saving.
            var transactionParameters = new Transaction(TransactionType.SAVE_TEST_V5);
            transactionParameters.Parameters.Add(ParameterType.Tester, State.Tester);
            transactionParameters.Parameters.Add(ParameterType.OverallPassFail, overallPassFail);
            transactionParameters.Parameters.Add(ParameterType.ItemNumber, State.Item.ItemNo);
            transactionParameters.Parameters.Add(ParameterType.Timestamp, State.Date);
            transactionParameters.Parameters.Add(ParameterType.TestCode, State.TestDefinitionCode);
            transactionParameters.Parameters.Add(ParameterType.ResultsArray53, jsonResults);
            transactionParameters.Parameters.Add(ParameterType.Memo, State.Memo);
            transactionParameters.Parameters.Add(ParameterType.ServiceType, State.TestDefinition.PeriodType);
            transactionParameters.Parameters.Add(ParameterType.ItemDesc, State.Item.Description);
            transactionParameters.Parameters.Add(ParameterType.TestTitle, State.TestDefinition.Title);
            transactionParameters.Parameters.Add(ParameterType.Depot, Session.Depot);
            transactionParameters.Parameters.Add(ParameterType.JobNumber, State.JobNo);
            transactionParameters.Parameters.Add(ParameterType.Recid, State.LinkRecId);
            transactionParameters.Parameters.Add(ParameterType.DownloadNotes, State.Item.Notes);
            transactionParameters.Parameters.Add(ParameterType.NewRecid, newRecId);
            transactionParameters.Parameters.Add(ParameterType.OverallPassFailText, overallPassFailText);
            transactionParameters.Parameters.Add(ParameterType.OverallPassFailSSR, SSrOverallPassFail);
            transactionParameters.Parameters.Add(ParameterType.ReportLayout, State.TestDefinition.ReportLayout);
            // A blank serial number is sent as an empty string rather than null or whitespace.
            var serialNumber = (String.IsNullOrWhiteSpace(State.SerialNumber)) ? string.Empty : State.SerialNumber;
            transactionParameters.Parameters.Add(ParameterType.SerialNumber, serialNumber);
            transactionParameters.Parameters.Add(ParameterType.MutipleTests, Session.MobileSystemOptions.MultipleTestsatBookout ? 1 : 0);
            // The numeric service type is sent only for the Corporate product type.
            if (Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate)
            {
                transactionParameters.Parameters.Add(ParameterType.ServiceTypeNumeric, State.ServiceType);
            }
            // Only a RequiresApproval value of exactly 1 is sent as 1; any other stored value is
            // sent as 0.
            transactionParameters.Parameters.Add(ParameterType.RequiresApproval, State.TestDefinition.RequiresApproval == 1 ? State.TestDefinition.RequiresApproval : 0);
            transactionParameters.Parameters.Add(ParameterType.TestedBy, String.IsNullOrEmpty(State.Tester) ? String.Empty : State.Tester);
            // Uses overallPassFail after the custom overall remap. The service record is left
            // alone only when the system option is set and that value is 0; in every other case it
            // is updated.
            if (Session.SystemOptions.OnlyUpdateServiceOnSuccessfulTest && (overallPassFail == 0))
            {
                transactionParameters.Parameters.Add(ParameterType.UpdateServiceRecord, 0); // Don't update service record
            }
            else
            {
                transactionParameters.Parameters.Add(ParameterType.UpdateServiceRecord, 1); // Update service record
            }
            Session.SaveTransaction(transactionParameters);

            // A linked parent transaction has its date moved forward once the test transaction is
            // queued.
            if (State.ParentTransactionId > 0)
            {
                ResetTransactionDate(State.ParentTransactionId);
            }

            // Now we create the signatures
            if (this.CaptureSignature)
            {
                // Signature actions get newRecId so they attach to the test transaction just
                // queued.
                CompleteTestAction(newRecId);
            }

            // Written last, so the local TestResult reflects the OverallResult after any custom
            // overall remap.
            SaveTestResult();

            return true;
        }

        public Zebra.Sdk.Comm.Connection GetDefaultConnection()
        {
            // The connection comes from the user's default printer setting held in the session.
            return PrinterHelper.GetUsersDefaultPrinterConnection(Session);
        }

        public void PrintTag(Zebra.Sdk.Comm.Connection connection, byte[] report)
        {
            // A null report is skipped without contacting the printer.
            if (report != null)
            {
                PrinterHelper.Print(report, connection);
            }
        }

        public byte[] GetTestTag()
        {
            // The tag is requested with the MobileRecid that SaveTest stored, so it refers to the
            // last saved test.
            var parameters = new GetTestTagParameters();
            parameters.Depot = Session.Depot;
            parameters.MobileRecId = this.State.MobileRecid;
            // The helper is told the transaction was executed only when the state says so and the
            // session is online.
            var executedTransaction = this.State.ExecutedTransaction && Session.Online;
            return PrinterHelper.GetReport(parameters, this.Session, executedTransaction);
        }

        /// <summary>
        /// Raises the message event.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="type"></param>
        /// <param name="title"></param>
        public virtual void RaiseShowMessage(ShowMessageEventArgsBase.MessageType type, string title, string message)
        {
            ShowMessage?.Invoke(this, new EventArgClasses.ShowMessageEventArgs(type, title, message));
        }
        #endregion

        #region Protected and Private Methods
        /// <summary>
        /// Sets the state test.
        /// </summary>
        protected virtual void SetStateTest()
        {
            // Both an item number and a test code are needed to show the results screen;
            // FormStateChanged is raised either way.
            if (State.ItemNo != null && State.TestDefinitionCode != null)
            {
                MoveToTestScreen();
            }

            RaiseStateChanged();
        }

        /// <summary>
        /// Moves to test screen.
        /// </summary>
        public virtual void MoveToTestScreen()
        {
            // The state is set to Test before ShowResults fires, so handlers already see the new
            // screen state.
            State.State = TestFormState.StateEnum.Test;
            ShowResults?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Raises the update overall result.
        /// </summary>
        public virtual void RaiseUpdateOverallResult()
        {
            UpdateOverallResult?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Gets the results.
        /// </summary>
        /// <returns></returns>
        protected virtual List<TestResultLineDTO> GetResults()
        {
            // Converts lines to transfer objects for the JSON results array. In custom mode every
            // line is read through its custom option index; otherwise Result is copied directly
            // and SelectedResultText is empty. Checklist is true on every row.
            List<TestResultLineDTO> results = new List<TestResultLineDTO>();

            if (UseCustomLineResult)
            {
                foreach (var item in State.Results)
                {
                    if (item.CustomResultOptionIndex > 0)
                    {
                        // Options whose name equals one of the localized Pass, Fail, Skip or Pass
                        // With Advisory strings are sent with Custom false; any other name is sent
                        // with Custom true. In both branches Result is Fail only when the option's
                        // code is "F".
                        if ((item.CustomResultOptions[item.CustomResultOptionIndex].Name == elsaRa.Mobile.Common.Resources.Strings.Pass) ||
                           (item.CustomResultOptions[item.CustomResultOptionIndex].Name == elsaRa.Mobile.Common.Resources.Strings.Fail) ||
                           (item.CustomResultOptions[item.CustomResultOptionIndex].Name == elsaRa.Mobile.Common.Resources.Strings.Skip) ||
                           (item.CustomResultOptions[item.CustomResultOptionIndex].Name == elsaRa.Mobile.Common.Resources.Strings.PassWithAdvisory))
                        {
                            results.Add(new TestResultLineDTO()
                            {
                                ResultText = item.ResultText,
                                Custom = false,
                                Comments = item.Comments,
                                Name = item.Name,
                                Result = (item.CustomResultOptions[item.CustomResultOptionIndex].Result == "F" ? ResultEnum.Fail : ResultEnum.Pass),
                                Checklist = true,
                                SelectedResultText = item.CustomResultOptions[item.CustomResultOptionIndex].Name
                            });
                        }
                        else
                        {
                            results.Add(new TestResultLineDTO()
                            {
                                ResultText = item.ResultText,
                                Custom = true,
                                Comments = item.Comments,
                                Name = item.Name,
                                Result = (item.CustomResultOptions[item.CustomResultOptionIndex].Result == "F" ? ResultEnum.Fail : ResultEnum.Pass),
                                Checklist = true,
                                SelectedResultText = item.CustomResultOptions[item.CustomResultOptionIndex].Name
                            });
                        }
                    }
                    else
                    {
                        // An index of 0 or less is cast straight to ResultEnum, and the option at
                        // that index gives SelectedResultText, so the index must not be negative.
                        // For example, index 0 sends (ResultEnum)0 with the first option's name.
                        results.Add(new TestResultLineDTO()
                        {
                            ResultText = item.ResultText,
                            Custom = false,
                            Comments = item.Comments,
                            Name = item.Name,
                            Result = (ResultEnum)item.CustomResultOptionIndex,
                            Checklist = true,
                            SelectedResultText = item.CustomResultOptions[item.CustomResultOptionIndex].Name
                        });
                    }
                }
            }
            else
            {
                results = State.Results.Select(s => new TestResultLineDTO()
                {
                    ResultText = s.ResultText,
                    Comments = s.Comments,
                    Name = s.Name,
                    Result = s.Result,
                    Custom = false,
                    Checklist = true,
                    SelectedResultText = string.Empty
                }).ToList();
            }


            return results;
        }

        /// <summary>
        /// Toggles the result.
        /// </summary>
        /// <param name="result">The result.</param>
        protected virtual void ChangeResult(TestResultLine result)
        {
            // Unlike ToggleResult, Repaired always goes back to NoResult, NA never changes, and
            // the overall result is not recalculated.
            switch (result.Result)
            {
                case ResultEnum.NoResult:
                    result.Result = ResultEnum.Pass;
                    break;
                case ResultEnum.Pass:
                    result.Result = ResultEnum.Fail;
                    break;
                case ResultEnum.Fail:
                    result.Result = ResultEnum.Repaired;
                    break;
                case ResultEnum.Repaired:
                    result.Result = ResultEnum.NoResult;
                    break;
                case ResultEnum.NA:
                    result.Result = ResultEnum.NA;
                    break;
            }
        }

        /// <summary>
        /// Sets the overall result from the line results.
        /// </summary>
        public void SetOverallResult()
        {
            // Only built-in results are recalculated here; custom overall results are left for
            // SaveTest. UpdateShortDescVisibility is raised in both cases.
            if (!UseCustomOverallResult)
            {
                // A line passes if it is Pass, Repaired or NA; if it allows no value and does not
                // affect the result; if it allows no value, affects the result and is NoResult; or
                // if it does not affect the result, does not allow no value and has any result.
                // For example, a Fail line flagged do-not-affect passes, but a plain NoResult line
                // fails the test. An empty list gives Pass.
                State.OverallResult = State.Results.All(x => (x.Result == ResultEnum.Pass || x.Result == ResultEnum.Repaired || x.Result == ResultEnum.NA) || (x.ExtendedAllowNoValue && x.ExtendedDoNotAffectResult) || (!x.ExtendedDoNotAffectResult && x.ExtendedAllowNoValue && x.Result == ResultEnum.NoResult) || (x.ExtendedDoNotAffectResult && !x.ExtendedAllowNoValue && x.Result != ResultEnum.NoResult)) ? TestFormState.OverallResultEnum.Pass : TestFormState.OverallResultEnum.Fail;
                // A pass is held as AwaitingApproval only when the system requires approved
                // certificates, the definition's RequiresApproval is 1 and the session is
                // corporate.
                if (Session.SystemOptions.TestCertsMustBeApproved && State.OverallResult == TestFormState.OverallResultEnum.Pass)
                {
                    if ((State?.TestDefinition?.RequiresApproval == 1) && Session.IsCorporate)
                    {
                        State.OverallResult = TestFormState.OverallResultEnum.AwaitingApproval;
                    }
                }
            }

            this.RaiseUpdateShortDescVisibility();
        }

        protected virtual void RaiseShowAdvancedSearchItem(string itemNo, bool mandatoryInspection = false)
        {
            // The item search is always opened as an Inspection search.
            ShowAdvancedSearchItem?.Invoke(this, new ShowAdvancedStockItemSearchEventArgs()
            {
                SearchText = itemNo,
                Type = StockItemType.Inspection,
                MandatoryInspection = mandatoryInspection
            });
        }

        /// <summary>
        /// Raises the update test dropdown.
        /// </summary>
        protected virtual void RaiseUpdateTestDropdown()
        {
            UpdateTestsDropdown?.Invoke(this, new EventArgs());
        }

        protected void RaiseShowAdvancedSearchTest(string testCode, bool mandatoryInspection = false)
        {
            ShowAdvancedSearchTest?.Invoke(this, new ShowAdvancedSearchEventArgs()
            {
                SearchText = testCode,
                MandatoryInspection = mandatoryInspection
            });
        }

        /// <summary>
        /// Raises the update ShortDescVisibility event.
        /// </summary>
        protected virtual void RaiseUpdateShortDescVisibility()
        {
            UpdateShortDescVisibility?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Creates the mobile action (either signature, or communication)
        /// </summary>
        /// <param name="mobileRecId">The MobileRecId</param>
        protected void CompleteTestAction(string mobileRecId)
        {
            // The employee signature is always saved first, and the customer signature is added
            // only when two signatures are configured.
            CreateMobileAction(mobileRecId, true);
            if (Session.MobileSystemOptions.TwoSignatures)
            {
                CreateMobileAction(mobileRecId, false);
            }
        }

        /// <summary>
        /// Saves the test result.
        /// </summary>
        protected void SaveTestResult()
        {
            // Create an item to save the results from 
            TestResult result = new TestResult
            {
                LinkRecId = State.LinkRecId,
                ItemNo = State.ItemNo,
                TestCode = State.TestDefinitionCode,
                Passed = State.OverallResult == TestFormState.OverallResultEnum.Pass,
                JobWizardFormStateKey = State.JobWizardFormStateTestKey,
                AwaitingApproval = State.OverallResult == TestFormState.OverallResultEnum.AwaitingApproval
            };

            Session.DBData.Save(result);
        }

        protected virtual void CreateMobileAction(string mobileRecId, bool employeeSignature)
        {
            // With a single signature, signedBy is the customer name even though the employee
            // signature bytes are used. With two signatures, the employee entry is signed by the
            // session user and the customer entry by the customer.
            byte[] signature = employeeSignature ? State.EmployeeSignature : State.CustomerSignature;

            string signedBy;

            if (!Session.MobileSystemOptions.TwoSignatures)
            {
                signedBy = State.CustomerName;
            }
            else
            {
                signedBy = employeeSignature ? Session.Userlicence.Username : State.CustomerName;
            }

            SignatureActionHelper.TestSignatureDetails signatureDetails = new SignatureActionHelper.TestSignatureDetails(signature, string.Empty, signedBy, State.SignatureNotes, State.Date, DateTime.Now, State.ItemNo, mobileRecId, employeeSignature);
            SignatureActionHelper helper = new SignatureActionHelper(Session);
            helper.SaveSignatureMobileActionWithGeoCoding(signatureDetails);

            // Images are sent only with the employee signature, so each save sends them once even
            // when two signatures are created.
            if (employeeSignature)
            {
                this.SaveActionImages(mobileRecId);
            }
        }

        private void SaveActionImages(string mobileRecId)
        {
            // Loads the form's multi-image photos. The second LoadImage argument is true when
            // PreserveImages is off. Images that come back null are skipped, and each remaining
            // image is sent as a SAVE_DOC_IMAGE action image linked to the record id and job.
            var images = Photo.GetPhotos(Session.DBData, this.State.Key, Photo.MULTIIMAGECONTROL);
            foreach (var image in images)
            {
                var imageBytes = this.imageLoader.LoadImage(image.FileName, !Session.MobileSystemOptions.PreserveImages);
                if (imageBytes != null)
                {
                    var transactionParameters = new Transaction(TransactionType.SAVE_DOC_IMAGE)
                    {
                        Binary = imageBytes
                    };
                    transactionParameters.Parameters.Add(ParameterType.DocType, Transaction.DocumentType.ActionImage);
                    transactionParameters.Parameters.Add(ParameterType.JobNumber, this.State.JobNo);
                    transactionParameters.Parameters.Add(ParameterType.Memo, image.Notes);
                    transactionParameters.Parameters.Add(ParameterType.Recid, mobileRecId);

                    Session.SaveTransaction(transactionParameters);
                }
            }
            // After the loop every photo under the form key is deleted, including ones whose bytes
            // could not be loaded.
            Photo.DeletePhotos(Session.DBData, State.Key);
        }

        /// <summary>
        /// Builds the execute parameters.
        /// </summary>
        /// <returns></returns>
        private SaveTestParameters BuildExecuteParameters(int overallResult, string resultsJSON, string mobileRecId)
        {
            // Replaces null text fields with empty strings and blank serial, POD and contract
            // numbers with empty strings. State.Item and State.TestDefinition must be non-null
            // because their members are read directly.
            return new SaveTestParameters()
            {
                OverallResult = (int)overallResult,
                Tester = State.Tester ?? string.Empty,
                SerialNumber = String.IsNullOrWhiteSpace(State.SerialNumber) ? string.Empty : State.SerialNumber,
                ItemNo = State.Item.ItemNo,
                TestCode = State.TestDefinitionCode,
                ResultsArray = resultsJSON,
                Memo = State.Memo ?? string.Empty,
                PeriodType = State.TestDefinition.PeriodType,
                ItemDesc = State.Item.Description ?? string.Empty,
                TestTitle = State.TestDefinition.Title,
                Depot = Session.Depot,
                JobNo = State.JobNo ?? string.Empty,
                Recid = State.LinkRecId ?? string.Empty,
                DownloadNotes = State.Item.Notes ?? string.Empty,
                NewRecid = mobileRecId,
                Timestamp = State.Date,
                MultipleTests = Session.MobileSystemOptions.MultipleTestsatBookout ? 1 : 0,
                PODNo = String.IsNullOrWhiteSpace(State.PODNo) ? string.Empty : State.PODNo,
                ContNo = String.IsNullOrWhiteSpace(State.ContNo) ? string.Empty : State.ContNo

            };
        }



        /// <summary>
        /// Determine if all are marked as NOT 0 result
        /// </summary>
        /// <returns></returns>
        protected virtual bool AllTestsCarriedOut()
        {
            // If any line is mandatory, this returns true without checking any results; in that
            // case only Validate's mandatory check looks at line completeness.
            if (State.Results.Where(a => a.MandatoryResult).Any())
            {
                return true;
            }

            if (UseCustomLineResult)
            {
                // In custom mode a line counts as done only when its option index is above 0. An
                // empty result list returns true in both modes.
                return !State.Results.Where(a => a.CustomResultOptionIndex <= 0).Any();
            }

            return !State.Results.Where(c => c.Result == ResultEnum.NoResult).Any();
        }

        /// <summary>
        /// This is used to send an event to whichever activity needs it. It allows for a blank message argument that does not fire if message is null or empty
        /// </summary>
        /// <param name="message"></param>
        protected void RaiseShowMessage(string message)
        {
            // Always raised as a Warning with an empty title.
            ShowMessage?.Invoke(this, new EventArgClasses.ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, message));
        }

        internal void ResetTransactionDate(int transactionId)
        {
            // Loads the parent transaction from the data database, sets its Date to one second
            // after now and saves it back.
            var transaction = Session.DBData.LoadSingle<Transaction>(transactionId);
            transaction.Date = DateTime.Now.AddSeconds(1);
            Session.DBData.Save(transaction);
        }

        /// <summary>
        /// Stores the journey's POD, contract, link and journey details, and copies the current
        /// signature option into State.Signature. Then the item and the test are searched in that
        /// order, so loading the test moves the form to the test screen.
        /// </summary>
        public void LoadChecklistFromJourney(string podNo, string contNo, string linkRecId, string itemNo, string testCode, int parentTransactionId, string jobWizardFormStateTestKey, int journeyType, bool isXhire)
        {
            State.PODNo = podNo;
            State.ContNo = contNo;
            State.ParentTransactionId = parentTransactionId;
            State.LinkRecId = linkRecId;
            State.JobWizardFormStateTestKey = jobWizardFormStateTestKey;
            State.Signature = Session.MobileSystemOptions.TestSignature;
            State.JourneyType = journeyType;
            State.IsXHire = isXhire;

            SearchForItem(itemNo);
            SearchForTest(testCode);
        }

        /// <summary>
        /// Raised to close the keyboard
        /// </summary>
        public virtual void RaiseCloseKeyboard()
        {
            CloseKeyboard?.Invoke(this, new EventArgs());
        }

            #endregion
        }
}

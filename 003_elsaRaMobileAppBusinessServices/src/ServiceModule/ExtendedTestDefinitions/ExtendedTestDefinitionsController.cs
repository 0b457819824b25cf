/*
 * Drives an extended test-definition form: it finds and loads a test, checks that every line has a
 * result and any forced photo, posts the result with its photos to the server, then creates the
 * mobile action, stores the result and sends or queues the e-mail. When the SaveIncompleteTests
 * option is on, it also asks the server for an unfinished test on the same item and code, restores
 * its lines through a callback, and runs a background loop that posts the in-progress lines every
 * 20 seconds once State.BeginAutoSave is set. State is shared by the calling thread and that loop.
 * Photos come from the local photo table for each result line, and an autoSave flag decides
 * whether they are kept or removed.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NLog;
using elsaRa.Mobile.CommonData.Utilities;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.ExtendedTestDefinitions
{
    public class ExtendedTestDefinitionsController : TestController
    {
        /// <summary>
        /// In milliseconds; the auto-save loop sleeps this long, 20 seconds, before each pass.
        /// </summary>
        private const int AutosaveTimer = 20000;

        // Controller Info
        private readonly string jobItemRecid;
        private readonly string jobHdrRecid;
        /// <summary>
        /// Receives the unfinished lines read back from the server; the constructor rejects null.
        /// </summary>
        private Action<List<IncompleteTDTestResLineDTO>> updateItemsFromIncompleteTest;
        private readonly string serviceDetails;
        /// <summary>
        /// Set only by SendEmail when the test is not from a job, leaving the e-mail parameters for
        /// the caller.
        /// </summary>
        public SendExtendedTestDefParameters extendedTestDefinitionParameters;

        // For auto thread
        private StoppableThread autoSaveThread;

        /// <summary>
        /// Stores the job and service context used at save time; a blank serviceTestDepot falls
        /// back to the session depot when the save parameters are built.
        /// </summary>
        public ExtendedTestDefinitionsController(IAppServices session,
                                                 IImageLoader imageLoader,
                                                 ITestHelper testHelper,
                                                 IItemHelper itemHelper,
                                                 IServiceHelper serviceHelper,
                                                 ITestTextManager textManager,
                                                 Action<bool> completeActivity,
                                                 string jobItemRecid,
                                                 string jobHdrRecid,
                                                 Action<List<IncompleteTDTestResLineDTO>> updateItemsFromIncompleteTest,
                                                 bool finalInspectionTest,
                                                 string jobItemTestsRecid,
                                                 bool fromService,
                                                 decimal newMeter,
                                                 bool updateLastServiceDate,
                                                 DateTime lastServiceDate,
                                                 string serviceDetails,
                                                 double serviceQty,
                                                 string serviceTestDepot,
                                                 int onSite) : base(session, imageLoader, testHelper, itemHelper, serviceHelper, textManager, completeActivity, onSite)
        {
            this.jobItemRecid = jobItemRecid;
            this.jobHdrRecid = jobHdrRecid;
            this.finalInspectionTest = finalInspectionTest;

            this.JobItemTestsRecid = jobItemTestsRecid;
            this.fromService = fromService;
            this.newMeter = newMeter;
            this.updatelLastServiceDate = updateLastServiceDate;
            this.lastServiceDate = lastServiceDate;
            this.serviceDetails = serviceDetails;
            this.serviceQty = serviceQty;

            // A job test needs both recids to have text: jobItemRecid "X" with a blank jobHdrRecid
            // gives false, so the save and the e-mail treat it as a stand-alone test.
            this.fromJob = !string.IsNullOrWhiteSpace(this.jobItemRecid) && !string.IsNullOrWhiteSpace(this.jobHdrRecid);

            this.updateItemsFromIncompleteTest = updateItemsFromIncompleteTest ?? throw new ArgumentNullException(nameof(updateItemsFromIncompleteTest));

            this.serviceTestDepot = serviceTestDepot;
        }

        /// <summary>
        /// Loads the test definition matching the search text, or raises the advanced search when none is found
        /// </summary>
        /// <returns>Always <c>false</c>.</returns>
        /// <param name="searchText">Search text.</param>
        public override bool SearchForTest(string searchText, bool raiseAdvancedSearch = true)
        {
            var done = false;

            if (string.IsNullOrWhiteSpace(searchText))
            {
                return done;
            }

            // Recorded even when no definition matches.
            State.TestSearchText = searchText;

            var testDefinition = testHelper.GetTestDefinition(searchText, false, false, false);
            if (testDefinition != null)
            {
                LoadTest(testDefinition, searchText);
            }
            else if (raiseAdvancedSearch)
            {
                // No definition was found, so the caller can pick one through the advanced search
                // seeded with the same text.
                RaiseShowAdvancedSearchTest(searchText, true);
            }

            return done;
        }

        public string JobItemTestsRecid { get; private set; }
        private readonly bool fromJob;
        private readonly bool finalInspectionTest;
        private readonly bool fromService;
        private readonly decimal newMeter;
        private readonly bool updatelLastServiceDate;
        private readonly double serviceQty;
        private readonly DateTime lastServiceDate;
        private readonly string serviceTestDepot;

        /// <summary>
        /// Returns true only when the transaction succeeds with non-blank data that deserialises to
        /// true; a null result, a failure or empty data all give false.
        /// </summary>
        public bool CheckForIncompleteTest(string itemNo, string testNo)
        {
            // First make sure one actually exists
            var parameters = new CheckForIncompleteTestParameters
            {
                ItemNo = itemNo,
                TestCode = testNo
            };
            var result = Session.ExecuteTransaction(TransactionType.CheckForIncompleteTest, parameters);
            return result != null && result.Success &&
                !string.IsNullOrWhiteSpace(result.DataString) &&
                JsonConvert.DeserializeObject<bool>(result.DataString);
        }

        /// <summary>
        /// Stops with a warning before any server call when a line lacks a result or a forced
        /// photo; after the server accepts the test, the local follow-up steps run in the order
        /// below.
        /// </summary>
        public override bool SaveTest()
        {
            if (!AllTestsCarriedOut())
            {
                var message = textManager.NotAllTestsComplete();
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, message);
                return false;
            }

            if (!ValidateRequiredImages())
            {
                var message = textManager.GetMandatoryImagesRequired();
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, message);
                return false;
            }

            // The action record id follows the product type, while the test-result id always uses
            // the elsaRa format. The same test-result id is passed to the e-mail, which links the
            // two.
            var mobileRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
            // Stored on State first because the parameters below read MobileRecid from State.
            State.MobileRecid = mobileRecId;

            var testResRecid = Support.GetDummyRecId(ElsaRaProductVersionEnum.ELSARA);

            var parameters = new SaveExtendedTestParameters
            {
                Date = DateTime.Now,
                JobItemRecid = jobItemRecid,
                JobHdrRecid = jobHdrRecid,
                LinkRecid = State.LinkRecId,
                Memo = State.Memo,
                StockMemo = State.Memo,
                MobileRecid = State.MobileRecid,
                OverAllResult = State.OverallResult == TestFormState.OverallResultEnum.Pass ? 1 : 0,
                Qty = serviceQty > 0 ? serviceQty.ConvertToDecimal() : 1,
                Signature = State.EmployeeSignature,
                TestCode = State.TestDefinitionCode,
                Tester = State.Tester,
                Title = State.TestDefinition.Title,
                Results = GetResults(true),
                NewTestResRecid = testResRecid,
                Username = Session.Userlicence.Username,
                Depot = Session.Depot,
                ItemNo = State.ItemNo,
                RemoveIncompleteTestsData = Session.MobileSystemOptions.SaveIncompleteTests,
                FromJob = fromJob,
                ItemDesc = State.Item.Description,
                FromFinalInspection = finalInspectionTest,
                JobItemTestRecId = JobItemTestsRecid,
                LangId = Session.Userlicence.LanguageId,
                CreateJobItemPerTestLine = Session.MobileSystemOptions.CreateJobItemPerTestLine,
                FromService = fromService,
                NewMeter = newMeter,
                UpdateLastServiceDate = updatelLastServiceDate,
                LastServiceDate = lastServiceDate,
                ServiceDetails = serviceDetails,
                ServiceTestDepot = !string.IsNullOrWhiteSpace(serviceTestDepot) ? serviceTestDepot : Session.Depot,
                OnSite = State.OnSiteServiceRepair,
                WSJShortDesc = State.WSJShortDesc,
                InternalNotes = Session.MobileSystemOptions.UpdateWSJInternalNotes ? State.SignatureNotes ?? string.Empty : string.Empty,
                AllowMultipleTestsBookout = Session.MobileSystemOptions.MultipleTestsatBookout,
                // 1 means pass so we set to 2 which is require approval - status 1 from the Test Definition means 
                // that this always needs to go for approval
                RequiresApproval = State.RequiresApproval,
                UserIdTester = State.Tester
            };

            // && binds tighter than ||, so the result becomes 2 either when both the state and the
            // definition require approval (value 1) and the result is Pass, or whenever the result
            // is already AwaitingApproval; e.g. approval 1 and 1 with Fail stays 0.
            if (State.RequiresApproval == 1 && State.TestDefinition.RequiresApproval == 1 && State.OverallResult == TestFormState.OverallResultEnum.Pass ||
                State.OverallResult == TestFormState.OverallResultEnum.AwaitingApproval)
            {
                parameters.OverAllResult = 2;
            }

            var response = SaveTestTransaction(parameters);

            if (response)
            {
                // A second pass with autoSave false now clears each line's local photos, since the
                // server holds them.
                foreach (var line in State.Results)
                {
                    // reset item level images
                    GetItemLevelImages(false, line);
                }

                // Only a positive parent transaction id is reset.
                if (State.ParentTransactionId > 0)
                {
                    ResetTransactionDate(State.ParentTransactionId);
                }

                CreateMobileActionAndImages(mobileRecId);

                SaveTestResult();

                // Uses the same test-result id as the save, which ties the e-mail to that result.
                SendEmail(testResRecid);
            }

            return response;
        }

        /// <summary>
        /// Both branches send the same transaction; the first, taken when incomplete saving is on
        /// or for an online corporate session with an extended print tag, also marks
        /// ExecutedTransaction and raises the kick-out event when the server sets RemoveUser. A
        /// null result is always false.
        /// </summary>
        private bool SaveTestTransaction(SaveExtendedTestParameters parameters)
        {
            // We always use the http service as the response to the mobile is required in order to know if the test should be kicked back out
            if (Session.MobileSystemOptions.SaveIncompleteTests || (State.TestDefinition.ExtendedPrintTag && Session.Online && Session.IsCorporate))
            {
                var result = Session.ExecuteTransaction(TransactionType.SaveExtendedTestDef, parameters);

                if (result != null)
                {
                    if (result.Success)
                    {
                        State.ExecutedTransaction = true;

                        return true;
                    }

                    if (result.RemoveUser)
                    {
                        RaiseKickUserFromTest();
                    }

                    return false;
                }

                return false;
            }

            var response = Session.ExecuteTransaction(TransactionType.SaveExtendedTestDef, parameters);
            if (response != null)
            {
                return response.Success;
            }

            return false;
        }

        /// <summary>
        /// Returns no message for extended definitions.
        /// </summary>
        protected override string ValidatePassedTests()
        {
            return string.Empty;
        }

        /// <summary>
        /// For a job test the parameters are serialised against the job header recid and saved to
        /// the local app store; otherwise they are kept on the field and, unless Crystal is used
        /// for extended definitions, queued as a send transaction.
        /// </summary>
        private void SendEmail(string testResRecid)
        {
            var parameters = new SendExtendedTestDefParameters
            {
                TestResRecId = testResRecid,
                JobItemRecid = jobItemRecid,
                Itemno = State.ItemNo,
                Username = Session.Userlicence.Username,
                Depot = Session.Depot,
                FromJob = fromJob,
                JobNo = State.JobNo,
                ContNo = State.ContNo,
                ItemDesc1 = State.Item.Description,
                ItemDesc2 = State.Item.Description2,
                ItemDesc3 = State.Item.Description3,
                TestCode = State.TestDefinitionCode
            };

            if (fromJob)
            {
                var dataObject = SerializedData.GetAData(jobHdrRecid, parameters);
                Session.DBApp.Save(dataObject);
            }
            else
            {
                extendedTestDefinitionParameters = parameters;

                if(!Session.SystemOptions.UseCrystalForExtendedTestDefs)
                    Session.SaveTransaction(TransactionType.SendExtendedTestDefEmail, parameters);
            }
        }

        private void CreateMobileActionAndImages(string mobileRecId)
        {
            // With signature capture the action is completed under the new recid; otherwise it is
            // created from State.MobileRecid, which SaveTest set to the same value.
            if (CaptureSignature)
            {
                CompleteTestAction(mobileRecId);
            }
            else
            {
                CreateMobileAction(State.MobileRecid, true);
            }
        }

        /// <summary>
        /// A line without a value only counts when ExtendedAllowNoValue is false, so an empty
        /// result list or all-optional lines pass.
        /// </summary>
        protected override bool AllTestsCarriedOut() => !State.Results.Where(c => c.Result == ResultEnum.NoValue && !c.ExtendedAllowNoValue).Any();

        /// <summary>
        /// Fails at the first line that forces a photo but has none; lines without the flag pass
        /// whatever their photo count.
        /// </summary>
        protected bool ValidateRequiredImages()
        {
            var validated = true;

            foreach (var line in State.Results)
            {
                if (GetListItemPhotoCount(line) == 0 && line.ExtendedForcePhoto)
                    return false;
            }

            return validated;
        }

        /// <summary>
        /// Copies each result line into a transfer line with its photos; autoSave is passed on and
        /// decides whether local photos survive.
        /// </summary>
        private List<ExtendedTestResultLine> GetResults(bool autoSave)
        {
            var lines = new List<ExtendedTestResultLine>();

            foreach (var line in State.Results)
            {
                lines.Add(new ExtendedTestResultLine
                {
                    ExtendedCostCode = line.ExtendedCostCode,
                    ExtendedDescription = line.ExtendedDescription,
                    ExtendedResultOptionIndex = line.ExtendedResultOptionIndex,
                    ExtendedResultOptions = line.ExtendedResultOptions,
                    ExtendedTestDefRecId = line.ExtendedTestDefRecId,
                    ExtendedTestResNotes = line.ExtendedTestResNotes,
                    Name = line.Name,
                    Result = line.Result,
                    Photos = GetItemLevelImages(autoSave, line)
                });
            }

            return lines;
        }

        /// <summary>
        /// Reads the photo rows stored under the line key and loads each file; with incomplete
        /// saving on the loader's second argument is !autoSave, otherwise !PreserveImages. Files
        /// that load as null are left out of the list.
        /// </summary>
        private List<PhotoDTO> GetItemLevelImages(bool autoSave, TestResultLine line)
        {
            var items = new List<PhotoDTO>();

            var images = Photo.GetPhotos(Session.DBData, line.Key, "");
            foreach (var img in images)
            {
                byte[] imageData;
                if (Session.MobileSystemOptions.SaveIncompleteTests)
                {
                    // Always keep if it is an auto save
                    imageData = imageLoader.LoadImage(img.FileName, !autoSave);
                }
                else
                {
                    imageData = imageLoader.LoadImage(img.FileName, !Session.MobileSystemOptions.PreserveImages);
                }

                if (imageData != null)
                {
                    var photoDTO = new PhotoDTO
                    {
                        ImageData = imageData,
                        Notes = img.Notes
                    };
                    items.Add(photoDTO);
                }

                // Non-autosave calls remove the line's photo rows from the local table.
                if (!autoSave)
                {
                    Photo.DeletePhotos(Session.DBData, line.Key);
                }
            }

            return items;
        }

        /// <summary>
        /// Lists and per-line options are turned into JSON strings before the flush; Initialize
        /// reads the line options back.
        /// </summary>
        public override void SaveState()
        {
            State.SerializedServiceInfoList = JsonConvert.SerializeObject(State.ServiceInfoList);
            State.SerializedSelectedServiceInfo = JsonConvert.SerializeObject(State.SelectedServiceInfo);
            State.SerializedDropDownTestCodes = JsonConvert.SerializeObject(State.DropDownTestCodes);

            // Serialise the options into a string so they are saved with each line
            foreach (var line in State.Results)
            {
                line.ExtendedSerializedResultOptions = JsonConvert.SerializeObject(line.ExtendedResultOptions);
            }

            // The state record is flushed first, then its result lines.
            Session.DBApp.FlushSingle(State);
            Session.DBApp.Flush(State.Results);
        }

        /// <summary>
        /// This calls GetResults in autosave mode, so local photo rows and image files are kept
        /// while the test stays unfinished.
        /// </summary>
        public JSONResult PartialSave()
        {
            var parameters = new SaveIncompleteTestsParameters
            {
                ItemNo = State.ItemNo,
                TestCode = State.TestDefinitionCode,
                Results = GetResults(true),
                Tester = Session.Userlicence.Username
            };

            return Session.ExecuteTransaction(TransactionType.SaveIncompleteExtendedTestDef, parameters);
        }

        /// <summary>
        /// Runs only with incomplete saving on; the server response is not checked.
        /// </summary>
        public void RemoveIncompleteTests()
        {
            if (Session.MobileSystemOptions.SaveIncompleteTests)
            {
                var parameters = new RemoveIncompleteTestsParameters
                {
                    ItemNo = State.ItemNo,
                    TestCode = State.TestDefinitionCode
                };

                Session.ExecuteTransaction(TransactionType.RemoveExtendedTestDef, parameters);
            }
        }

        /// <summary>
        /// Lines whose serialised options are blank keep their current option list.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Deserialise result options for all test lines
            foreach (var line in State.Results)
            {
                if (!string.IsNullOrWhiteSpace(line.ExtendedSerializedResultOptions))
                    line.ExtendedResultOptions = JsonConvert.DeserializeObject<List<string>>(line.ExtendedSerializedResultOptions);
            }
        }

        /// <summary>
        /// Needs both item and code: with incomplete saving on and an unfinished test found, it
        /// raises the question and returns without the state-changed event; in every other path
        /// that event is raised, even when item or code is missing.
        /// </summary>
        protected override void SetStateTest()
        {
            if (State.ItemNo != null && State.TestDefinitionCode != null)
            {
                if (Session.MobileSystemOptions.SaveIncompleteTests &&
                    CheckForIncompleteTest(State.ItemNo, State.TestDefinitionCode))
                {
                    RaiseShowIncompleteJobQuestion();
                    return;
                }

                MoveToTestScreen();
            }

            RaiseStateChanged();
        }

        /// <summary>
        /// After the base move, it tells the server saving has begun and restores earlier lines
        /// before setting BeginAutoSave, so the loop never posts until the restore has run.
        /// </summary>
        public override void MoveToTestScreen()
        {
            base.MoveToTestScreen();

            if (Session.MobileSystemOptions.SaveIncompleteTests)
            {
                StartSavingIncompleteTests();
                GetIncompleteTestResultLines();

                State.BeginAutoSave = true;
            }
        }

        private void StartSavingIncompleteTests()
        {
            var parameters = new StartSavingIncompleteTestParameters
            {
                ItemNo = State.ItemNo,
                TestCode = State.TestDefinitionCode,
                Tester = Session.Userlicence.Username
            };
            Session.ExecuteTransaction(TransactionType.StartSavingIncompleteTests, parameters);
        }

        private void GetIncompleteTestResultLines()
        {
            var parameters = new GetIncompleteTestsParameters
            {
                ItemNo = State.ItemNo,
                TestCode = State.TestDefinitionCode,
            };

            var result = Session.ExecuteTransaction(TransactionType.GetIncompleteTests, parameters);
            if (result != null && result.Success && !string.IsNullOrWhiteSpace(result.DataString))
            {
                var results = JsonConvert.DeserializeObject<List<IncompleteTDTestResLineDTO>>(result.DataString);
                updateItemsFromIncompleteTest(results);
            }
        }

        /// <summary>
        /// The thread is created and started only when incomplete saving is on.
        /// </summary>
        public void StartAutoSaveThread()
        {
            if (Session.MobileSystemOptions.SaveIncompleteTests)
            {
                autoSaveThread = new StoppableThread(AutoSaver);
                autoSaveThread.Start();
            }
        }

        public void StopAutoSaveThread()
        {
            if (Session.MobileSystemOptions.SaveIncompleteTests)
            {
                // Calling stop after its already stopped seems to be ok
                autoSaveThread?.Stop();
            }
        }

        /// <summary>
        /// Passing autoSave false clears each line's local photos before the state is reset.
        /// </summary>
        public void KickOutUser()
        {
            // Run image load to remove images for this item
            foreach (var line in State.Results)
            {
                GetItemLevelImages(false, line);
            }

            // Reset all the state
            Reset();
        }

        /// <summary>
        /// The stop request is checked only before each sleep, so one more save can be posted after
        /// a stop arrives during the 20-second wait.
        /// </summary>
        public void AutoSaver(Func<bool> stopRequested)
        {
            try
            {
                while (!stopRequested())
                {
                    // Sleep first to allow things to kick off
                    Thread.Sleep(AutosaveTimer);

                    // Skipped while offline, without item or code, or before MoveToTestScreen sets
                    // BeginAutoSave.
                    if (Session.Online && State.ItemNo != null && State.TestDefinitionCode != null && State.BeginAutoSave)
                    {
                        var parameters = new SaveIncompleteTestsParameters
                        {
                            ItemNo = State.ItemNo,
                            TestCode = State.TestDefinitionCode,
                            Results = GetResults(true),
                            Tester = Session.Userlicence.Username
                        };
                        var result = Session.ExecuteTransaction(TransactionType.SaveAutoIncompleteExtendedTestDefs, parameters);
                        if (result != null)
                        {
                            // The server's RemoveUser flag raises the kick-out event from this
                            // background thread.
                            if (result.RemoveUser)
                            {
                                RaiseKickUserFromTest();
                            }
                        }
                    }
                }
            }
            catch
            {
                // Sometimes it errors on backgrounding the app 
            }
        }
    }
}

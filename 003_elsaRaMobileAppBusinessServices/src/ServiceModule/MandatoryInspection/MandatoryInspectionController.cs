/*
 * Runs a mandatory inspection on one stock item: finds the item, loads its test definition,
 * overlays defects already on record onto the test's result lines, and on save queues the licence
 * update, mobile action, photos and defects as transactions. The search methods fill State.ItemNo
 * and State.TestDefinitionCode, which GetDefects, SaveOffline and GetDefectsOffline then use as
 * keys, so a search has to run before defects are read or saved. Defects come from the server when
 * online and are cached locally, or come from the local table when offline. Saving checks the
 * required photos first and writes nothing if any are missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.MandatoryInspection
{
    public class MandatoryInspectionController : TestController
    {
        /// <summary>
        /// Used only to delete the cached defects for the current test code and item before a fresh
        /// set is written locally.
        /// </summary>
        protected IDefectHelper defectHelper;

        public MandatoryInspectionController(IAppServices session, IImageLoader imageLoader, ITestHelper testHelper, IItemHelper itemHelper, IServiceHelper serviceHelper, ITestTextManager textManager, IDefectHelper defectHelper,
            Action<bool> completeActivity)
            : base(session, imageLoader, testHelper, itemHelper, serviceHelper, textManager, completeActivity)
        {
            this.defectHelper = defectHelper;
        }

        /// <summary>
        /// Tags every defect this controller sends, queries or caches, so defects of a subclass
        /// with its own Type stay apart from these.
        /// </summary>
        public virtual DefectsType Type => DefectsType.MandatoryInspection;

        /// <summary>
        /// Returns false on both paths; the outcome shows in State or in the advanced-search event.
        /// </summary>
        public override bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            bool result = false;
            State.ItemSearchText = itemNo;

            var item = itemHelper.GetItem(itemNo, Session.Depot, StockItemEnums.SearchActive.OnlyActive,
                StockItemEnums.SearchUnique.IncludeRecurring, string.Empty, StockItemEnums.SearchType.AnyIncludingHire,
                string.Empty, StockItemIdentifierEnum.ItemNoAndSerial, string.Empty);

            if (item != null)
            {
                State.ItemNo = item.ItemNo;
                State.Item = item;

                //If called from login load MI test matching test code on the item.
                if (FromLogin)
                    SearchForTest(item.MandatoryInspectionTestCode, false);

                SetStateTest();
                //Don't save here as creates excess mobile actions
                if (State.TestDefinitionCode != null)
                {
                    var defects = GetDefects();
                    AddDefectsToResults(defects);
                }
            }
            else
            {
                // Passes the original search text on, so the user can refine it.
                RaiseShowAdvancedSearchItem(itemNo, FromLogin);
            }
            return result;
        }

        /// <summary>
        /// Returns false on both paths; on success the test is loaded into State and any recorded
        /// defects are overlaid onto its lines.
        /// </summary>
        public override bool SearchForTest(string searchText, bool raiseAdvancedSearch = true)
        {
            bool result = false;
            State.TestSearchText = searchText;
            TestDefinition test = testHelper.GetTestDefinition(searchText, false, true, false);
            if (test != null)
            {
                LoadTest(test, searchText);
                List<Defects> defects = GetDefects();
                AddDefectsToResults(defects);
            }
            else
            {
                if (raiseAdvancedSearch)
                    RaiseShowAdvancedSearchTest(searchText);
            }

            return result;
        }

        /// <summary>
        /// Gives subclasses that override SaveTest a way to reach the TestController save without
        /// running this class's SaveTest.
        /// </summary>
        protected bool CallSaveTest()
        {
            return base.SaveTest();
        }

        public override bool SaveTest()
        {
            // Nothing is saved when a line lacks its required photos; the user sees the warning
            // raised in ValidateRequiredImages.
            bool result = ValidateRequiredImages();

            if (result)
            {
                result = CallSaveTest();
                if (result)
                {
                    // The date is written to the local licence record first and then queued as an
                    // UpdateLicence transaction with the same value.
                    Session.Userlicence.LastInspectionDate = DateTime.Now;
                    Session.DBData.Save(Session.Userlicence);

                    CommonData.TransactionClasses.LegacyTransactionClasses.Transaction transac = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(TransactionType.UpdateLicence);
                    transac.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
                    transac.Parameters.Add(ParameterType.DateTime, Session.Userlicence.LastInspectionDate);
                    ((ITransactionManager)Session).SaveTransaction(transac);

                    //Don't create an additional action if we are using electronic
                    if (!CaptureSignature)
                        CreateMobileAction(State.MobileRecid, true);

                    // Runs after the base save, because photos and defects are tied to
                    // State.MobileRecid.
                    SaveDefectImages(State.MobileRecid);

                    AddDefects();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list when offline, when the transaction fails or when it returns no
        /// data.
        /// </summary>
        public override List<string> GetEmailAddresses()
        {
            List<string> result = new List<string>();
            if (Session.Online)
            {
                var param = new GetDefectEmailAddressParameters()
                {
                    Depot = Session.Depot
                };
                var tran = ((ITransactionManager)Session).ExecuteTransaction<GetDefectEmailAddressParameters>(TransactionType.GetDefectEmailAddress, param);
                if (tran.Success && tran.DataString != null)
                    result = JsonConvert.DeserializeObject<List<string>>(tran.DataString);
                else
                    return result;
            }
            return result;
        }

        /// <summary>
        /// Each tap moves a line one step through NA, Pass, AttentionRequired, Fail and back to NA;
        /// any other value is left unchanged.
        /// </summary>
        protected override void ChangeResult(TestResultLine result)
        {
            switch (result.Result)
            {
                case ResultEnum.NA:
                    result.Result = ResultEnum.Pass;
                    break;

                case ResultEnum.Pass:
                    result.Result = ResultEnum.AttentionRequired;
                    break;

                case ResultEnum.AttentionRequired:
                    result.Result = ResultEnum.Fail;
                    break;

                case ResultEnum.Fail:
                    result.Result = ResultEnum.NA;
                    break;
            }
        }

        /// <summary>
        /// AttentionRequired is sent as Pass in the saved results. State keeps AttentionRequired,
        /// so AddDefects still records it as a defect.
        /// </summary>
        protected override List<TestResultLineDTO> GetResults()
        {
            List<TestResultLineDTO> retResults = new List<TestResultLineDTO>();

            foreach (TestResultLine line in State.Results)
            {
                TestResultLineDTO newLine = new TestResultLineDTO();
                newLine.ResultText = line.ResultText;
                if (line.Result == ResultEnum.AttentionRequired)
                {
                    newLine.Result = ResultEnum.Pass;
                }
                else
                {
                    newLine.Result = line.Result;
                }
                newLine.Name = line.Name;
                newLine.Comments = line.Comments;

                retResults.Add(newLine);
            }
            return retResults;
        }

        /// <summary>
        /// index is the 1-based position among all result lines, while defectCounter counts only
        /// defect lines. For lines Pass, Fail, AttentionRequired, defects go out with index 2
        /// (counter 1, first) and index 3 (counter 2).
        /// </summary>
        protected virtual void AddDefects()
        {
            int index = 1;
            int defectCounter = 1;
            foreach (TestResultLine test in State.Results)
            {
                if (test.Result == ResultEnum.Fail || test.Result == ResultEnum.AttentionRequired)
                {
                    var tran = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(TransactionType.SaveDefect);
                    tran.Parameters.Add(ParameterType.ItemNo, State.ItemNo);
                    tran.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
                    tran.Parameters.Add(ParameterType.DateTime, DateTime.Now);
                    tran.Parameters.Add(ParameterType.TestResId, State.MobileRecid);
                    tran.Parameters.Add(ParameterType.Result, test.Result);
                    tran.Parameters.Add(ParameterType.DefectsResultNumber, index);
                    tran.Parameters.Add(ParameterType.TestCode, State.TestDefinitionCode);
                    tran.Parameters.Add(ParameterType.DefectsTestName, test.Name);
                    tran.Parameters.Add(ParameterType.DefectsResultText, (test.ResultText == null) ? string.Empty : test.ResultText);
                    // Only the first defect of this save is marked first.
                    tran.Parameters.Add(ParameterType.DefectsFirstInResult, defectCounter == 1);
                    tran.Parameters.Add(ParameterType.DefectType, this.Type);
                    ((ITransactionManager)Session).SaveTransaction(tran);

                    SaveOffline(test, defectCounter, index);
                    defectCounter++;
                }
                index++;
            }
        }

        /// <summary>
        /// The first defect of a save clears the cached defects for this test code and item, so the
        /// local set is replaced. If no line is a defect, nothing is cleared.
        /// </summary>
        protected virtual void SaveOffline(TestResultLine test, int defectCounter, int index)
        {
            if (defectCounter == 1)
                defectHelper.DeleteOldDefects(State.TestDefinitionCode, State.ItemNo);

            var defect = new Defects
            {
                CompletFlag = 0,
                DefectTime = DateTime.Now,
                ItemNo = State.ItemNo,
                RecId = Support.GetDummyRecId(Session.AppSettings.ProductType),
                Result = Convert.ToInt32(test.Result).ToString(),
                ResultNumber = index,
                TestCode = State.TestDefinitionCode,
                TestResId = State.MobileRecid,
                Username = Session.Userlicence.Username,
                TestName = test.Name,
                ResultText = test.ResultText ?? string.Empty,
                DefectType = AppBusinessServices.Enums.DefectsDataTypeConversion.ConvertDefectTypeToDecimal(this.Type)
            };
            Session.DBData.Save(defect);
        }

        /// <summary>
        /// Online, each server defect is also saved locally, and the first one clears the old cache
        /// through AddToInternalDB. An empty server list leaves the cache as it was, and a failed
        /// call returns an empty list. Offline, defects are read from the local table.
        /// </summary>
        protected List<Defects> GetDefects()
        {
            List<Defects> result = new List<Defects>();
            if (Session.Online)
            {
                var param = new GetDefectsParameters()
                {
                    ItemNo = State.ItemNo,
                    TestSearchText = State.TestSearchText,
                    Type = this.Type
                };
                var serializedParam = JsonConvert.SerializeObject(param);
                var tran = ((ITransactionManager)Session).ExecuteTransaction<GetDefectsParameters>(TransactionType.GetDefectsList, param);

                if (tran.Success && tran.DataString!= null)
                {
                    List<Defects> defects = JsonConvert.DeserializeObject<List<Defects>>(tran.DataString);
                    var counter = 1;
                    foreach (Defects d in defects)
                    {
                        AddToInternalDB(d, counter);
                        result.Add(d);
                        counter++;
                    }
                }
            }
            else
            {
                result = GetDefectsOffline();
            }
            return result;
        }

        /// <summary>
        /// The first defect of a download deletes the cached defects for this test code and item,
        /// so the cache mirrors the server list.
        /// </summary>
        protected Defects AddToInternalDB(Defects result, int count)
        {
            if (count == 1)
                defectHelper.DeleteOldDefects(State.TestDefinitionCode, State.ItemNo);
            Session.DBData.Save(result);
            return result;
        }

        /// <summary>
        /// Each defect updates the first result line whose Name equals its TestName and locks it
        /// against change; a defect with no matching line is ignored. State is saved and the change
        /// is raised even when the list is empty.
        /// </summary>
        protected void AddDefectsToResults(List<Defects> oldDefects)
        {
            foreach (var defect in oldDefects)
            {
                var currentlyFromPrevious = State.Results.Where(a => a.Name == defect.TestName).FirstOrDefault();
                if (currentlyFromPrevious != null)
                {
                    int val = Convert.ToInt32(defect.Result);
                    currentlyFromPrevious.Result = (ResultEnum)val;
                    currentlyFromPrevious.ResultText = defect.ResultText;
                    currentlyFromPrevious.CantAmendDefect = true;
                }
            }

            SaveState();
            RaiseStateChanged();
        }

        protected List<Defects> GetDefectsOffline()
        {
            // Matches TestCode against TestDefinitionCode, and returns only
            // open (CompletFlag 0) defects of this Type.
            return Session.DBData.GetTable<Defects>().Where(a => a.TestCode == State.TestDefinitionCode && a.ItemNo == State.ItemNo && a.CompletFlag == 0 && a.DefectType == AppBusinessServices.Enums.DefectsDataTypeConversion.ConvertDefectTypeToDecimal(this.Type)).ToList();
        }

        /// <summary>
        /// For each result line, photos are looked up by its Key. Each photo that loads is queued
        /// with the line's ResultNo as barcode and the given mobile record id. Then the line's
        /// photos are deleted locally, including any whose path came back null.
        /// </summary>
        protected void SaveDefectImages(string mobileRecId)
        {
            foreach (var result in State.Results)
            {
                var photos = Photo.GetPhotos(Session.DBData, result.Key);
                foreach (var photo in photos)
                {
                    // The second argument is the inverse of PreserveImages.
                    var photoPath = imageLoader.LoadImage(photo.FileName, Session.MobileSystemOptions.PreserveImages ? false : true);
                    if (photoPath != null)
                    {
                        var tran = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(TransactionType.SaveCheckinPic)
                        {
                            Binary = photoPath
                        };
                        tran.Parameters.Add(ParameterType.DocumentType, 2);
                        tran.Parameters.Add(ParameterType.Jobno, State.JobNo);
                        tran.Parameters.Add(ParameterType.DocumentBarcode, result.ResultNo);
                        tran.Parameters.Add(ParameterType.MobileRecId, mobileRecId);
                        ((ITransactionManager)Session).SaveTransaction(tran);
                    }
                }
                Photo.DeletePhotos(Session.DBData, result.Key);
            }
        }

        /// <summary>
        /// Stops at the first line with fewer photos than it requires, so one warning is shown.
        /// With no result lines it returns true.
        /// </summary>
        protected bool ValidateRequiredImages()
        {
            var result = true;
            foreach (var test in State.Results)
            {
                if (GetListItemPhotoCount(test) < test.RequiredImageCount)
                {
                    var message = textManager.GetMandatoryImagesRequired();
                    RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, String.Empty, message);
                    return false;
                }
            }
            return result;
        }
    }
}

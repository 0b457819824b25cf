/*
 * Runs a POD checklist test from item lookup through to saved transactions, working on the shared
 * `State` and `Session` inherited from `TestController`. `SearchForItem` fills `State` with the
 * found stock item or a sub-group placeholder. `Validate` and the checks at the top of `SaveTest`
 * then gate saving. `SaveTest` writes a `PODtest` transaction keyed by a generated mobile record
 * id. It then writes a signature mobile action and one image transaction per checklist photo, all
 * linked to that same id, and finally calls `SaveTestResult`.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.PODChecklists
{
    public class PODChecklistsController : TestController
    {
        /// <summary>
        /// Built from the session in the constructor and used only by `SearchForItem` when the item
        /// lookup fails for a cross-hire test.
        /// </summary>
        private readonly SubGroupSearchHelper subGroupSearchHelper;

        public PODChecklistsController(IAppServices session, IImageLoader imageLoader, ITestHelper testHelper, IItemHelper itemHelper, IServiceHelper serviceHelper, ITestTextManager textManager, System.Action<bool> completeActivity) : base(session, imageLoader, testHelper, itemHelper, serviceHelper, textManager, completeActivity)
        {
            subGroupSearchHelper = new SubGroupSearchHelper(session);
        }

        /// <summary>
        /// Left empty, so this controller raises no overall-result update; `SaveTest` always sends
        /// `Pass` as the overall result.
        /// </summary>
        public override void RaiseUpdateOverallResult()
        {
        }

        public override bool SaveTest()
        {
            // Each failed check shows a warning and returns false before anything is written, so a
            // rejected save leaves no partial transactions.
            if (!AllTestsCarriedOut())
            {
                string message = textManager.NotAllTestsComplete();
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, message);
                return false; 
            }

            if (!ValidateRequiredImages()) 
            {
                string message = textManager.GetMandatoryImagesRequired();
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, message);
                return false;
            }

            // Results go into the transaction as one JSON string produced by Newtonsoft.
            var results = JsonConvert.SerializeObject(GetResults());
            string testRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
            // Stored in `State` before any save, because `SaveChecklistImages` builds the
            // signature action from `State.MobileRecid`, not from its argument; here the two are
            // the same value.
            State.MobileRecid = testRecId;

            var overAllResult = TestFormState.OverallResultEnum.Pass;
            var overallResultString = string.Empty;
            // The custom text is only taken when the option index is above 1. With index 1 the
            // string stays empty; with index 2 it becomes the name of the option at position 2.
            if (UseCustomOverallResult && State.TestDefinition.CustomOverallResultOptionIndex > 1)
            {
                overallResultString = State.TestDefinition.CustomOverallResultOptions[State.TestDefinition.CustomOverallResultOptionIndex].Name;
            }

            var transaction = new Transaction(TransactionType.PODtest);
            transaction.Parameters.Add(ParameterType.TestedBy, State.Tester);
            transaction.Parameters.Add(ParameterType.OverallResult, overAllResult);
            transaction.Parameters.Add(ParameterType.TestCarryOut, string.Empty);
            transaction.Parameters.Add(ParameterType.Date, State.Date);
            transaction.Parameters.Add(ParameterType.TestCode, State.TestDefinitionCode);
            transaction.Parameters.Add(ParameterType.TestResults, results);
            transaction.Parameters.Add(ParameterType.TestMemo, State.Memo);
            transaction.Parameters.Add(ParameterType.TestPeriod, State.TestDefinition.PeriodType);
            transaction.Parameters.Add(ParameterType.Configuration, string.Empty);
            transaction.Parameters.Add(ParameterType.Description, State.TestDefinition.Title);

            transaction.Parameters.Add(ParameterType.Depot, Session.Depot);
            transaction.Parameters.Add(ParameterType.Vordepot, string.Empty);
            transaction.Parameters.Add(ParameterType.ContNo, State.ContNo);
            transaction.Parameters.Add(ParameterType.PODNo, State.PODNo);
            transaction.Parameters.Add(ParameterType.LinkedRecId, State.LinkRecId);
            transaction.Parameters.Add(ParameterType.Note, State.Item.Notes);
            transaction.Parameters.Add(ParameterType.MobileRecid, testRecId);
            transaction.Parameters.Add(ParameterType.OverallTestResult, overallResultString);
            transaction.Parameters.Add(ParameterType.Signature, State.Signature);
            transaction.Parameters.Add(ParameterType.JourneyType, State.JourneyType);
           
            // A null or whitespace-only serial number is sent as an empty string.
            var serialNo = string.IsNullOrWhiteSpace(State.SerialNumber) ? string.Empty : State.SerialNumber;

            transaction.Parameters.Add(ParameterType.SerialNumber, serialNo);

            // Sent as an integer flag: only a value equal to true gives 1, and anything else gives
            // 0.
            transaction.Parameters.Add(ParameterType.MultipleTestsatBookout, Session.MobileSystemOptions.MultipleTestsatBookout == true ? 1 : 0);

            // The service type parameter is added only for the `InspAssets` product type.
            if(Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.InspAssets)
            {
                transaction.Parameters.Add(ParameterType.ServiceType, State.ServiceType);
            }

            // Saved before the image transactions, which point back to it through `LinkedRecId`
            // set to the same `testRecId`.
            Session.SaveTransaction(transaction);
            // A parent transaction id of zero or below means there is no parent, so no date is
            // reset.
            if (State.ParentTransactionId > 0)
            {
                ResetTransactionDate(State.ParentTransactionId);
            }
            
            // When signatures are not captured, the employee signature action is created inside
            // `SaveChecklistImages` instead.
            if (CaptureSignature) { CompleteTestAction(testRecId); }

            SaveChecklistImages(testRecId);
            
            SaveTestResult();
            return true;
        }

        /// <summary>
        /// Picks the employee or customer signature by the flag. With `TwoSignatures` off the
        /// signee is always the customer name, even for the employee signature. With it on, the
        /// employee signature is signed by the licensed user's name. The action records both the
        /// test date and the current time.
        /// </summary>
        protected override void CreateMobileAction(string mobileRecId, bool employeeSignature)
        {
            var signature = employeeSignature ? State.EmployeeSignature : State.CustomerSignature;
            string signee;
            if (!Session.MobileSystemOptions.TwoSignatures)
            {
                signee = State.CustomerName;
            }
            else
            {
                signee = employeeSignature ? Session.Userlicence.Username : State.CustomerName;
            }

            var testSignatureDetails = new SignatureActionHelper.TestSignatureDetails(signature, string.Empty, 
                signee, State.SignatureNotes, 
                State.Date, DateTime.Now, State.ContNo, mobileRecId, employeeSignature);
            
            var signatureHelper = new SignatureActionHelper(Session);

            signatureHelper.SaveSignatureMobileActionWithGeoCoding(testSignatureDetails);
        }

        /// <summary>
        /// For each checklist result, every stored photo is loaded and sent as a `GenericImage`
        /// transaction. The transaction carries the POD number as its reference, the result number
        /// in `TestMemo`, and the test's record id as `LinkedRecId`.
        /// </summary>
        protected void SaveChecklistImages(string mobileRecId)
        {
            if (!CaptureSignature)
            {
                CreateMobileAction(State.MobileRecid, true);
            }
            
            foreach (var result in State.Results)
            {
                var photos = Photo.GetPhotos(Session.DBData, result.Key, string.Empty);

                foreach (var photo in photos)
                {
                    var image = imageLoader.LoadImage(photo.FileName, !Session.MobileSystemOptions.PreserveImages);
                    // A photo that fails to load is skipped without an error.
                    if (image != null)
                    {
                        var transaction = new Transaction(TransactionType.GenericImage) { Binary = image };
                        transaction.Parameters.Add(ParameterType.ItemTestCode, 2);
                        transaction.Parameters.Add(ParameterType.Reference, State.PODNo);
                        transaction.Parameters.Add(ParameterType.TestMemo, result.ResultNo);
                        transaction.Parameters.Add(ParameterType.LinkedRecId, mobileRecId);
                        Session.SaveTransaction(transaction);
                    }
                }

                // Runs after the photo loop, so a result's stored photos are deleted even when
                // some of them could not be loaded.
                Photo.DeletePhotos(Session.DBData, result.Key);
            }
        }

        /// <summary>
        /// Returns false at the first result that has fewer photos than required and is either
        /// mandatory or not NA. Only non-mandatory NA results may be short of photos. Example: with
        /// 2 images required and 1 taken, a non-mandatory NA result passes, but the same result
        /// marked with any other value fails.
        /// </summary>
        protected bool ValidateRequiredImages()
        {
            var result = true;
            foreach (var checklistTest in State.Results)
            {
                if (GetListItemPhotoCount(checklistTest) < checklistTest.RequiredImageCount)
                {
                    if (checklistTest.MandatoryResult || checklistTest.Result != ResultEnum.NA)
                    {
                        return false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an empty string when everything is complete. Each failing check overwrites
        /// `errorMessage`, so only the last failure in the order below is returned. Whenever the
        /// text manager gives no text, a fixed English fallback is used.
        /// </summary>
        public override string Validate()
        {
            string errorMessage = string.Empty;

            // With MandatoryTestResultsDescriptions on, a mandatory result is incomplete when it
            // is NA or has no text. Otherwise it is flagged when it is NA.
            var mandatoryResultNames = Session.MobileSystemOptions.MandatoryTestResultsDescriptions ? 
                State.Results.Where(a => a.MandatoryResult && (a.Result == ResultEnum.NA || string.IsNullOrWhiteSpace(a.ResultText))).Select(a => a.Name).ToList()
                : State.Results.Where(a => a.MandatoryResult && a.Result == ResultEnum.NA).Select(a => a.Name).ToList();

            if (mandatoryResultNames.Count > 0)
            {
                errorMessage = textManager.GetMandatoryResultsText(mandatoryResultNames);
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = "Incomplete Mandatory Results";
                }
            }
            
            // Customer name and signature checks apply only when signatures are captured. The
            // customer signature is required only when `TwoSignatures` is on.
            if (CaptureSignature)
            {
                if (string.IsNullOrEmpty(State.CustomerName))
                {
                    errorMessage = textManager.ValidateCustomerName();
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        errorMessage = "No Customer Name";
                    }
                }

                if (State.EmployeeSignature == null)
                {
                    errorMessage = textManager.ValidateEmployeeSignature();
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        errorMessage = "No Employee Signature";
                    }
                }

                if (State.CustomerSignature == null && Session.MobileSystemOptions.TwoSignatures)
                {
                    errorMessage = textManager.ValidateCustomerSignature();
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        errorMessage = "No Customer Signature";
                    }
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Always returns false, whether or not an item was found; the outcome is carried in
        /// `State` or in the raised advanced-search event.
        /// </summary>
        public override bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            const bool isDone = false;

            // Recorded before the lookup, so the search text is kept even when nothing is found.
            State.ItemSearchText = itemNo;

            // Looks up a single active POD stock item by serial number in the session depot.
            // `overrideConfiguredSearch` is passed through to the helper unchanged.
            var item = itemHelper.GetItem(itemNo, Session.Depot, StockItemEnums.SearchActive.Active,
                             StockItemEnums.SearchUnique.Unique, string.Empty, StockItemEnums.SearchType.POD, string.Empty,
                             StockItemIdentifierEnum.SerialNo,
                             string.Empty, false, overrideConfiguredSearch: overrideConfiguredSearch);

            if (item != null)
            {
                State.ItemNo = item.ItemNo;
                State.Item = item;
                // The meter is converted to a double and stored as both the current and the
                // original value, so the two start equal.
                State.Meter = item.Meter.ConvertToDouble();
                State.OriginalMeter = item.Meter.ConvertToDouble();
                State.IsCustomerEquipment = false;
                SetStateTest();
                return isDone;
            }

            if (State.IsXHire)
            {
                // For cross-hire, a failed item lookup falls back to sub-groups matching the text.
                // A null list is handled by the `?.`, and only the first match is used.
                var subGroups = subGroupSearchHelper.GetSubGroups(itemNo, false);
                var subGroup = subGroups?.FirstOrDefault();

                if (subGroup != null)
                {
                    // The placeholder item holds only the sub-group code as its item number, and
                    // its meters are set to zero.
                    item = new StockItem() {ItemNo = subGroup.Code};
                    State.ItemNo = subGroup.Code;
                    State.Item = item;
                    State.Meter = 0.0;
                    State.OriginalMeter = 0.0;
                    State.IsCustomerEquipment = false;
                    SetStateTest();
                    return isDone;
                }
            }
            else
            {
                // Reached only for tests that are not cross-hire. A cross-hire test with no
                // matching sub-group returns without raising the advanced search.
                RaiseShowAdvancedSearchItem(itemNo);
            }

            return isDone;
        }
    }
}

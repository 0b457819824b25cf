/*
 * Runs a test on new stock that has no office record. SearchForItem builds an in-memory
 * StockItemOffice from the typed number and always succeeds. SaveTest checks that every test was
 * carried out and creates a dummy mobile record id. It bundles the results, the optional
 * signatures and the photos into one TestActivityResults, which it saves to DBApp as serialized
 * data under ParentRecId instead of queuing a transaction. The same dummy id links the test
 * results with the signature actions built from it.
 */
namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using elsaRa.Mobile.AppBusinessServices.Helpers;
    using static elsaRa.Mobile.AppBusinessServices.Helpers.SignatureActionHelper;
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.AppBusinessServices.Models;
    using elsaRa.Mobile.CommonData.Enums;
    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
    using elsaRa.Mobile.CommonData.Utilities;
    using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
    using Newtonsoft.Json;

    public class NewStockTestController : TestController
    {
        public NewStockTestController(
            IAppServices session,
            IImageLoader imageLoader,
            ITestHelper testHelper,
            IItemHelper itemHelper,
            IServiceHelper serviceHelper,
            ITestTextManager textManager,
            Action<bool> completeActivity,
            string parentRecId)
            : base(session, imageLoader, testHelper, itemHelper, serviceHelper, textManager, completeActivity)
        {
            // A blank parent id is rejected here because SaveTest files every result under it.
            if (string.IsNullOrWhiteSpace(parentRecId))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(parentRecId));
            }

            this.ParentRecId = parentRecId;
        }

        public string ParentRecId { get; }

        public override bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            this.State.ItemSearchText = itemNo;
            this.State.ItemNo = itemNo;
            // No lookup is made: the item is marked NewOfficeStock and Unique, and the method
            // always returns true after setting up the test.
            this.State.Item = new StockItemOffice()
            {
                ItemNo = itemNo,
                Type = StockItemEnums.ItemType.NewOfficeStock,
                Unique = true
            };

            this.SetStateTest();
            return true;
        }

        public override bool SaveTest()
        {
            // When a test is still outstanding, a message is shown and nothing is saved or
            // generated.
            if (!this.AllTestsCarriedOut())
            {
                var message = this.textManager.NotAllTestsComplete();
                this.RaiseShowMessage(message);
                return false;
            }

            // One dummy id is stored on State, placed in the result parameters and passed to the
            // signature parameters, so all parts of the saved record share it.
            var mobileRecId = Support.GetDummyRecId(this.Session.AppSettings.ProductType);
            State.MobileRecid = mobileRecId;
            var result = JsonConvert.SerializeObject(this.GetResults());

            // The results go in as a JSON string in ResultsJSON, and a missing item description
            // becomes an empty string.
            var parameters = new SaveTestResultsParameters()
            {
                Tester = State.Tester,
                Overall = (int)State.OverallResult,
                ItemNo = State.ItemNo,
                TimeStamp = State.Date,
                TestCode = State.TestDefinitionCode,
                Memo = State.Memo,
                PerType = State.TestDefinition.PeriodType,
                ItemDesc = State.Item?.Description ?? string.Empty,
                TestTitle = State.TestDefinition.Title,
                Depot = this.Session.Depot,
                JobNo = State.JobNo,
                HhRecId = State.LinkRecId,
                ServiceType = State.ServiceType,
                MobileRecId = mobileRecId,
                MultipleTests = this.Session.MobileSystemOptions.MultipleTestsatBookout,
                ResultsJSON = result,
            };

            this.SaveTestResult();

            var actionResults = new TestActivityResults()
            {
                MobileRecId = mobileRecId,
                TestResults = parameters,
                SignatureDetails = this.GetSignatureParameters(mobileRecId)
            };
            // The whole bundle is wrapped with the parent record id and saved to the app database.
            var data = SerializedData.GetAData(this.ParentRecId, actionResults);
            this.Session.DBApp.Save(data);

            return true;
        }

        /// <summary>
        /// Returns null when no signature is captured. A second, customer signature is added only
        /// when TwoSignatures is on. No photos gives an empty image list instead of null.
        /// </summary>
        private SignatureParameters GetSignatureParameters(string mobileRecId)
        {
            if (!this.CaptureSignature)
            {
                return null;
            }

            var defaultParams = this.GetMobileActionParameters(mobileRecId, true);
            var secondaryParams = this.Session.MobileSystemOptions.TwoSignatures ? this.GetMobileActionParameters(mobileRecId, false) : null;
            var actionImageParameters = this.CreateJobActionImagesParameters(mobileRecId) ?? new List<CreateMobileActionImageParameters>();

            var res = new SignatureParameters
            {
                Default = defaultParams,
                Secondary = secondaryParams,
                Images = actionImageParameters
            };
            return res;
        }

        protected CreateMobileActionParameters GetMobileActionParameters(string mobileRecId, bool employeeSignature)
        {
            // With one signature the customer name is printed even on the employee signature. With
            // two, the employee signature gets the session username and the customer one gets
            // CustomerName.
            var signature = employeeSignature ? State.EmployeeSignature : State.CustomerSignature;
            var printedName = string.Empty;

            if (!this.Session.MobileSystemOptions.TwoSignatures)
            {
                printedName = State.CustomerName;
            }
            else
            {
                printedName = employeeSignature ? this.Session.Userlicence.Username : State.CustomerName;
            }

            var details = new TestSignatureDetails(signature, string.Empty, printedName, State.SignatureNotes, State.Date, DateTime.Now, State.ItemNo, mobileRecId, employeeSignature);

            // A blank id in the details gets a fresh dummy id, and a start date of
            // DateTime.MinValue is replaced by the current time.
            var actionMobileRecID = string.IsNullOrWhiteSpace(details.MobileRecID) ? Support.GetDummyRecId(this.Session.AppSettings.ProductType) : details.MobileRecID;
            var startDate = details.StartDate == DateTime.MinValue ? DateTime.Now : details.StartDate;
            var latitude = string.Empty;
            var longitude = string.Empty;
            var town = string.Empty;
            var postcode = string.Empty;
            // The four address parts stay empty strings unless the location can be read, in which
            // case elements 0 to 3 give latitude, longitude, town and postcode.
            if (this.Session.TryGetLocationAsAddress(out var location))
            {
                latitude = location[0];
                longitude = location[1];
                town = location[2];
                postcode = location[3];
            }

            // Locations are flagged as captured only when CaptureSignatureLocations is on and the
            // session has a location. The raw coordinates are still passed, cast to decimal,
            // either way.
            return new CreateMobileActionParameters(
                  ParentType.TestInstance,
                  details.ParentRecId,
                  DateTime.Now,
                  (ActionType)details.ActionTypeId,
                  actionMobileRecID,
                  details.PrintedName,
                  this.Session.Userlicence.Username,
                  this.Session.DeviceId,
                  details.Signature,
                  details.SignatureNotes,
                  this.Session.MobileSystemOptions.CaptureSignatureLocations && this.Session.Location.HasLocation,
                  (decimal)this.Session.Location.Latitude,
                  (decimal)this.Session.Location.Longitude,
                  startDate,
                  DateTime.Now,
                  details.Ref1,
                  latitude,
                  longitude,
                  town,
                  postcode,
                  details.NewDocNo,
                  details.Depot,
                  employeeSignature);
        }

        /// <summary>
        /// Returns null rather than an empty list when the state key has no photos. Images that
        /// fail to load are skipped. LoadImage gets the opposite of PreserveImages as its flag.
        /// </summary>
        protected List<CreateMobileActionImageParameters> CreateJobActionImagesParameters(string mobileRecId)
        {
            var actionImagesParameters = new List<CreateMobileActionImageParameters>();
            var photos = Photo.GetPhotos(this.Session.DBData, this.State.Key, string.Empty).ToList();
            if (!photos.Any())
            {
                return null;
            }

            foreach (var photo in photos)
            {
                var photodata = this.imageLoader.LoadImage(photo.FileName, !this.Session.MobileSystemOptions.PreserveImages);
                if (photodata == null)
                {
                    continue;
                }

                var actionImageParameters = new CreateMobileActionImageParameters(photodata, photo.Notes);
                actionImagesParameters.Add(actionImageParameters);
            }

            // DeletePhotos is called for the state key after loading, even when some images were
            // skipped.
            Photo.DeletePhotos(this.Session.DBData, this.State.Key);
            return actionImagesParameters;
        }
    }
}

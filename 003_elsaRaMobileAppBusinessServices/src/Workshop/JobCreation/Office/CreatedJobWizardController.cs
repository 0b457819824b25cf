/*
 * Loads a workshop job handed over as JSON into the job wizard, then turns the finished wizard
 * into one WorkshopComplete transaction. LoadJobFromJson resets the form state and keeps the stock
 * item and job creation details in fields. It then replaces any local copy of the order in the
 * data database with the incoming one and saves the wizard state. Initialize later rebuilds that
 * state from the app database and reloads the job from the data database by its record id.
 * CreateSaveTransactions gathers signatures, photos, allocations, labour, test results and email
 * transactions saved against the job, packs them into the transaction with the two fields, and
 * resets the wizard.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using static elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CompleteWorkshopJobParameters;
using static elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CompleteWorkshopJobParameters.JobCompletion;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office
{
    public class CreatedJobWizardController : JobWizardController
    {
        /// <summary>
        /// Null when the input carried no stock item; in that case the job is loaded with
        /// createWithStockItem false. The value is passed unchanged into the completion parameters,
        /// and only LoadJobFromJson sets it, so Initialize does not restore it.
        /// </summary>
        private StockItemCreation stockItemCreationDetails;
        /// <summary>
        /// Built from the incoming job when it is loaded and sent unchanged with the completion
        /// transaction.
        /// </summary>
        private JobCreationParameters jobCreationDetails;

        public CreatedJobWizardController(IAppServices session, IImageLoader imageLoader, IWorkshopHelper workshopHelper,
            IWorkshopJobTextManager textManager, IStockItemAvailabilityHelper availabilityHelper, ISpinnerItemsFactory statusListFactory)
            : base(session, imageLoader, workshopHelper, textManager, availabilityHelper, statusListFactory)
        {
        }

        /// <summary>
        /// The steps run in this order for a reason. GetInput and BuildJobCreationParameter throw
        /// on a missing job or a job with no items before anything is deleted, so bad input leaves
        /// the stored data as it was. DeleteOrder must run before SaveTheNewJobLocally so the
        /// inserts do not collide with rows that have the same record ids.
        /// </summary>
        public void LoadJobFromJson(string inputJson)
        {
            // A fresh state object stops values from an earlier job carrying over into this one.
            State = new JobWizardFormState();
            var input = GetInput(inputJson);
            stockItemCreationDetails = input.StockItemCreationDetails;
            var createWithStockItem = stockItemCreationDetails != null;

            jobCreationDetails = BuildJobCreationParameter(input.Job);
            DeleteOrder(input.Job);
            LoadJob(input.Job, createWithStockItem);
            
            SaveState();
            SaveTheNewJobLocally(input.Job);
            State.State = JobWizardFormState.StateEnum.JobSelected;
        }

        /// <summary>
        /// Rebuilds the wizard from the rows saved in the app database. Any exception resets the
        /// wizard instead of leaving it half loaded. For example, if SelectedItemRecId matches none
        /// of the loaded items, First throws and the catch calls Reset.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                State = session.DBApp.LoadSingle<JobWizardFormState>();
                State.Items = session.DBApp.LoadAll<JobWizardFormStateItem>();
                State.Allocations = session.DBApp.LoadAll<JobWizardFormStateAllocation>();
                State.Tests = session.DBApp.LoadAll<JobWizardFormStateTest>();
                State.FinalInspections = session.DBApp.LoadAll<JobWizardFormStateFinalInspection>();
                State.WorkshopJobDocuments = session.DBApp.LoadAll<JobWizardFormStateDocuments>();

                // The job is only reloaded when a record id was saved; otherwise State.Job stays
                // as the loader left it.
                if (State.InspRecID != null)
                {
                    State.Job = GetJob(State.InspRecID);
                }

                if (State.SelectedItemRecId != null)
                {
                    State.SelectedItem = State.Items.First(x => x.InspRecId == State.SelectedItemRecId);
                }
            }
            catch
            {
                Reset();
            }
        }

        /// <summary>
        /// Inserts the order row, then each item followed by that item's allocations and tests.
        /// Every item is expected to have non-null Allocations and Tests lists, because foreach
        /// throws on null.
        /// </summary>
        private void SaveTheNewJobLocally(JobCreationWorksOrder job)
        {
            session.DBData.Insert(job);
            foreach (var item in job.Items)
            {
                session.DBData.Insert(item);
                foreach (var allocation in item.Allocations)
                {
                    session.DBData.Insert(allocation);
                }
                foreach (var test in item.Tests)
                {
                    session.DBData.Insert(test);
                }
            }
        }

        /// <summary>
        /// The order and its items are matched on the job record id. Allocations and tests are
        /// matched on the record id of each item listed in the incoming job.
        /// </summary>
        private void DeleteOrder(JobCreationWorksOrder job)
        {
            string sqlDelete = "Delete From JobCreationWorksOrder Where InspRECID = ?";
            session.DBData.ExecuteNonQuery(sqlDelete, job.InspRECID);

            sqlDelete = "Delete From WorksOrderItem Where JobRecID = ?";
            session.DBData.ExecuteNonQuery(sqlDelete, job.InspRECID);

            foreach (var worksOrderItem in job.Items)
            {
                sqlDelete = "Delete From WorksOrderAllocation Where INSPPARITEM = ?";
                session.DBData.ExecuteNonQuery(sqlDelete, worksOrderItem.InspRECID);

                sqlDelete = "Delete From WorksOrderItemTest Where INSPPARITEM = ?";
                session.DBData.ExecuteNonQuery(sqlDelete, worksOrderItem.InspRECID);
            }
        }

        /// <summary>
        /// Assembles the order from the data database. It takes the order row by record id, its
        /// items by JobRecID, and then each item's allocations and tests by that item's record id.
        /// Returns null when no order row matches.
        /// </summary>
        private WorksOrder GetJob(string recId)
        {
            var job = session.DBData.GetTable<JobCreationWorksOrder>().Where(x => x.InspRECID == recId).FirstOrDefault();

            if (job != null)
            {
                job.Items = session.DBData.GetTable<WorksOrderItem>().Where(x => x.JobRecID == recId).ToList();

                foreach (var item in job.Items)
                {
                    item.Allocations = session.DBData.GetTable<WorksOrderAllocation>().Where(x => x.InspPARITEM == item.InspRECID).ToList();
                }

                foreach (var item in job.Items)
                {
                    item.Tests = session.DBData.GetTable<WorksOrderItemTest>().Where(x => x.InspParItem == item.InspRECID).ToList();
                }
            }
            return job;
        }

        /// <summary>
        /// For an office session with an incomplete job, the labour figures are copied onto the job
        /// before the parameters are built. Reset runs only after the transaction is saved.
        /// </summary>
        protected override void CreateSaveTransactions()
        {
            if (!State.Complete && session.IsOffice)
            {
                State.Job.OldLabour = State.Labour;
                State.Job.Recharge = State.RechargeLabour;
            }

            var paramValues = BuildParameters();
            var transaction = new Transaction(CommonData.Enums.TransactionType.WorkshopComplete);
            transaction.Parameters.AddJsonParam(paramValues);
            session.SaveTransaction(transaction);

            Reset();
        }

        /// <summary>
        /// Signature details are built first, and building them deletes the job's photos. The
        /// activity data saved for the job may hold at most one TestActivityResults entry, because
        /// SingleOrDefault throws if it finds two. All of that activity data is deleted once it has
        /// been read, so a second run would find no test results or emails.
        /// </summary>
        private CompleteWorkshopJobParameters BuildParameters()
        {
            var jobSignatureDetails = GetJobSignatureDetails();
            var completionParameters = BuildCompletionParameter();
            var savedActivityData =  GetSavedActivityData();
            SaveTestResultsParameters testResults = null;
            SignatureParameters testResultsSignature = null;
            var testResultsData = savedActivityData.SingleOrDefault(a => a.Type == typeof(TestActivityResults).FullName);
            if (testResultsData != null)
            {
                var testResultsParamDetails = JsonConvert.DeserializeObject<TestActivityResults>(testResultsData.Data);
                testResults = testResultsParamDetails.TestResults;
                testResultsSignature = testResultsParamDetails.SignatureDetails;
            }
            List<Transaction> emailJobTransactions = GetEmailDetails(savedActivityData);
            
            session.DBApp.DeleteCollection(savedActivityData);
            return new CompleteWorkshopJobParameters(stockItemCreationDetails, jobCreationDetails, completionParameters,
                                                     jobSignatureDetails, testResults, testResultsSignature, emailJobTransactions);
        }

        /// <summary>
        /// Keeps only the entries whose Type is the full name of Transaction and deserialises each
        /// entry back into a Transaction.
        /// </summary>
        private static List<Transaction> GetEmailDetails(List<SerializedData> savedActivityData)
        {
            return savedActivityData.Where(a => a.Type == typeof(Transaction).FullName)
                                                        .Select(a => JsonConvert.DeserializeObject<Transaction>(a.Data)).ToList();
        }

        /// <summary>
        /// Activity data is tied to a job through its Identifier, which holds the job's record id.
        /// </summary>
        private List<SerializedData> GetSavedActivityData()
        {
            return session.DBApp.GetTable<SerializedData>().Where(a => a.Identifier == State.Job.InspRECID).ToList();
        }

        /// <summary>
        /// With TwoSignatures on, the default signature carries the logged-in username and the
        /// employee signature image, and the secondary signature carries State.PrintedName and the
        /// customer signature. With the option off, there is only a default signature using
        /// State.PrintedName and the employee signature, and Secondary is null.
        /// </summary>
        private SignatureParameters GetJobSignatureDetails()
        {
            var customerSignaturePrintedName = session.MobileSystemOptions.TwoSignatures ? session.Userlicence.Username : State.PrintedName;
            var defaultSignatureParameters = GetSignatureParameters(true, customerSignaturePrintedName, State.EmployeeSignature);
            var secondarySignatureParameters = session.MobileSystemOptions.TwoSignatures ? GetSignatureParameters(false, State.PrintedName, State.CustomerSignature) : null;
            var imageParams = CreateJobActionImagesParameters();
            var jobSignatureDetails = new SignatureParameters
            {
                Default = defaultSignatureParameters,
                Secondary = secondarySignatureParameters,
                Images = imageParams
            };
            return jobSignatureDetails;
        }

        /// <summary>
        /// A location is recorded only when the option is enabled and the device currently has a
        /// fix. Otherwise hasLocation is false and latitude and longitude stay 0. Altitude,
        /// accuracy, heading and speed are always sent as empty strings, and null notes become an
        /// empty string.
        /// </summary>
        private CreateMobileActionParameters GetSignatureParameters(bool customerSignature, string printedName, byte[] signature)
        {
            var hasLocation = false;
            decimal latitude = default, longitude = default;

            string altitude = String.Empty, altAccuracy = String.Empty, heading = String.Empty, speed = String.Empty;

            if (session.MobileSystemOptions.CaptureSignatureLocations && session.Location.HasLocation)
            {
                hasLocation = true;
                latitude = (decimal)session.Location.Latitude;
                longitude = (decimal)session.Location.Longitude;
            }
            var siganture = new CreateMobileActionParameters
            (
                CommonData.Enums.ParentType.WorkShopItem,
                State.InspRecID,
                DateTime.Now,
                CommonData.Enums.ActionType.Status,
                CommonData.Utilities.Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.onelsaRaOffice2),
                printedName,
                session.Userlicence.Username,
                session.DeviceId,
                signature,
                State.Notes ?? string.Empty,
                hasLocation,
                latitude,
                longitude,
                State.StartTime,
                State.FinishTime,
                string.Empty,
                altitude,
                altAccuracy,
                heading,
                speed,
                false,
                String.Empty,
                customerSignature
            );
            return siganture;
        }

        /// <summary>
        /// A partially completed job also filters its photos by job number. Photos whose image
        /// loads as null are skipped. Afterwards every photo stored under State.Key is deleted,
        /// whether it was sent or not.
        /// </summary>
        private List<CreateMobileActionImageParameters> CreateJobActionImagesParameters()
        {
            var result = new List<CreateMobileActionImageParameters>();
            var photos = State.PartiallyCompleted
                       ? Photo.GetPhotos(session.DBData, State.Key, State.JobNo).ToList()
                       : Photo.GetPhotos(session.DBData, State.Key).ToList();
            foreach (var photo in photos)
            {
                var image = imageLoader.LoadImage(photo.FileName, !session.MobileSystemOptions.PreserveImages);
                if (image != null)
                {
                    var paramPhoto = new CreateMobileActionImageParameters(image, photo.Notes);
                    result.Add(paramPhoto);
                }
            }
            Photo.DeletePhotos(session.DBData, State.Key);

            return result;
        }

        /// <summary>
        /// Only the first works order item is used. Its first test supplies TestCode, and TestCode
        /// is an empty string when the item has no tests.
        /// </summary>
        private JobCreationParameters BuildJobCreationParameter(JobCreationWorksOrder job)
        {
            var workshopItem = job.Items.FirstOrDefault();
            if (workshopItem == null)
            {
                throw new ArgumentNullException("Works order item");
            }
            var testCode = string.Empty;
            if (workshopItem.Tests != null && workshopItem.Tests.Any())
            {
                 testCode = workshopItem.Tests[0].TestCode;
            }
            return new JobCreationParameters
            {
                RecId = job.InspRECID,
                HumanResourceCode = job.Manager,
                UserName = session.Userlicence.Username,
                Type = job.OfficeType,
                Desc = job.ShortDesc,
                Depot = job.Depot,
                Date = job.JobDate,
                TestCode = testCode,
                PeriodType = job.PeriodType,
                Acct = job.Acct,
                AcctName = job.AcctName,
                DelName = job.DelName,
                DelAddr1 = job.DelAddr1,
                DelAddr2 = job.DelAddr2,
                DelAddr3 = job.DelAddr3,
                DelAddr4 = job.DelAddr4,
                DelEmail = job.DelEmail,
                ContactName = job.ContactName,
                ContactTelephone = job.ContactTelephone,
                ItemNo = workshopItem.ItemNo,
                Serno = workshopItem.SerialNo,
                Itemdesc = workshopItem.Description,
                Linkcontno = job.LinkContractNumber,
                Cirecid = job.ContItemRecId,
                Meter = (decimal)workshopItem.MeterReading,
                Quantity = (decimal)workshopItem.Qty,
                TheirRef = job.TheirRef
            };
        }

        /// <summary>
        /// Starts from the material allocations and adds one allocation for each item with Labour
        /// above zero. That labour allocation has Type 2 and ItemNo set to the username. For
        /// example, an item with Labour 1.5 and recharge set gives Qty 1.5 and Recharge 1.
        /// </summary>
        private JobCompletion BuildCompletionParameter()
        {
            var newAllocations = GetNewAllocations();
            newAllocations.AddRange(State.Items.Where(a => a.Labour > 0).Select(item => new NewAllocation
            {
                Depot = session.Depot,
                Memo = String.Empty,
                NewRecId = CommonData.Utilities.Support.GetDummyRecId(session.AppSettings.ProductType),
                RecId = String.Empty,
                OverrideAvail = 0,
                Username = session.Userlicence.Username,
                ParentRecId = item.InspRecId,
                ItemNo = session.Userlicence.Username,
                Qty = (decimal)item.Labour,
                Recharge = item.RechargeLabour ? 1 : 0,
                Type = 2
            }));
            // Tests without a mobile record id are left out of the list.
            var mobileRecIds = State.Tests.Where(a => a.MobileRecId != null).Select(test => test.MobileRecId).ToList();
            // SaveJobWhenNotComplete is true only for an incomplete job on the Office2 product
            // type with the SaveJobsWhenNotComplete option on. The int cast on the meter reading
            // drops any fraction, so 123.7 becomes 123.
            var completionParameters = new JobCompletion
            {
                Username = session.Userlicence.Username,
                Image = State.EmployeeSignature,
                DeviceId = session.Userlicence.DeviceId,
                Complete = State.Complete ? 1 : 0,
                SaveJobWhenNotComplete = !State.Complete && session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.onelsaRaOffice2 && session.MobileSystemOptions.SaveJobsWhenNotComplete,
                Notes = State.Notes,
                PrintedName = State.PrintedName,
                MeterReading = (int)State.NewMeterReading,
                CompleteDate = DateTime.Now,
                MobileRecIDs = mobileRecIds,
                NewAllocations = newAllocations
            };
            return completionParameters;
        }

        /// <summary>
        /// An allocation counts as new when it is editable or was added by a template, and its
        /// quantity is above zero. Lease and Sale allocations keep their enum value as Type, and
        /// every other allocation type is sent as 1. Each new allocation gets a fresh dummy record
        /// id and an empty RecId.
        /// </summary>
        private List<NewAllocation> GetNewAllocations()
        {
            bool IsNew(JobWizardFormStateAllocation allocation) => (!allocation.ReadOnly || allocation.AddedByTemplate) && allocation.Quantity > 0;
            var newAllocations = State.Allocations.Where(IsNew).Select(allocation => new NewAllocation
            {
                ItemNo = allocation.ItemNo,
                Type = allocation.AllocationType != WorksOrderAllocation.TypeEnum.Lease 
                    && allocation.AllocationType != WorksOrderAllocation.TypeEnum.Sale 
                    ? 1 : (int)allocation.AllocationType,
                Qty = (decimal) allocation.Quantity,
                Recharge = allocation.Recharge ? 1 : 0,
                Memo = allocation.ItemDesc,
                RecId = string.Empty,
                ParentRecId = allocation.ParentRecId,
                OverrideAvail = allocation.OverrideShortage ? 1 : 0,
                NewRecId = CommonData.Utilities.Support.GetDummyRecId(session.AppSettings.ProductType),
                Username = session.Userlicence.Username,
                Depot = session.Depot
            }).ToList();
            return newAllocations;
        }

        /// <summary>
        /// Throws ArgumentException when the JSON carries no job, so later steps can rely on
        /// input.Job being set.
        /// </summary>
        private InputDetails GetInput(string inputJson)
        {
            var input = inputJson.GetSerializedData<InputDetails>();
            if (input.Job == null)
            {
                throw new ArgumentException("Job missing");
            }

            return input;
        }

        /// <summary>
        /// Shape of the JSON accepted by LoadJobFromJson; StockItemCreationDetails is optional and
        /// decides whether the job is loaded with a stock item.
        /// </summary>
        public class InputDetails
        {
            public StockItemCreation StockItemCreationDetails { get; set; }
            public JobCreationWorksOrder Job { get; set; }
        }
    }
}

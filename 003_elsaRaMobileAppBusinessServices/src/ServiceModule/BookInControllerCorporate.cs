/*
 * Runs the corporate book-in flow that sends a stock item to service or repair. The private
 * SearchForItem looks the item up by barcode in the session depot, turns away unique items already
 * in service or repair, and stops to raise SupplierRecallsFound when recalls apply. Otherwise it
 * fills the shared State with item details, quantity defaults, service levels and test codes,
 * raises a state change, then either asks about an item held in another depot or goes on to the
 * base stock-availability check. When the form is confirmed, CreateTransaction queues a
 * workshop-job transaction or a serialized book-out transaction, chosen by three system options.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.StockItemEnums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    public class BookInControllerCorporate : BookInController
    {
        /// <summary>
        /// Raised instead of filling the form when the found item has supplier recalls; the args
        /// carry a postback whose two actions let the listener continue the book-in or book the
        /// item back out.
        /// </summary>
        public event EventHandler<SupplierRecallsFoundEventArgs> SupplierRecallsFound;


        public BookInControllerCorporate(IAppServices session, IImageLoader imageLoader, IServiceHelper serviceHelper,IStockItemAvailabilityHelper availabilityHelper, IBookInTextManager textManager
            , string[] serviceLevelsPreSelections = null, string selectedService = null) 
            : base(session, imageLoader, serviceHelper,availabilityHelper, textManager, serviceLevelsPreSelections, selectedService)
        {
        }

        /// <summary>
        /// Public entry point: always runs the recall check, because ignoring recalls is only
        /// reachable through the recall postback.
        /// </summary>
        public override bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            return this.SearchForItem(itemNo, false, overrideConfiguredSearch);
        }

        /// <summary>
        /// Returns true once State holds the item and, in corporate mode, the stock check has
        /// passed or the other-depot question was raised; returns false on not found, already in
        /// service or repair, or pending recalls.
        /// </summary>
        private bool SearchForItem(string itemNo, bool ignoreSupplierRecalls, bool overrideConfiguredSearch = false)
        {
            bool success = false;

            // Stored before the lookup so the search text survives even when nothing is found.
            this.State.SearchText = itemNo;

            var itemHelper = new ItemHelperCorporate(session);

            // The lookup treats the search text as a barcode and can be limited to the logged-in
            // depot by the OnlyBookInFromTheLoggedInDepot option.
            StockItem item = itemHelper.GetItem(itemNo, ((ISettingsManager)session).Depot, SearchActive.Ignore, SearchUnique.Ignore, String.Empty, SearchType.Basic,
                    String.Empty, StockItemIdentifierEnum.Barcode,String.Empty, false, overrideConfiguredSearch 
                ,false, 
                ((ISettingsManager)session).MobileSystemOptions.OnlyBookInFromTheLoggedInDepot);

            // A miss hands the text to advanced search rather than showing an error.
            if (item == null) //Not found
            {
                this.RaiseShowAdvancedSearch(itemNo);
                return false;
            }

            //Casting to StockItemCorporate
            var itemCorporate = item as StockItemCorporate ?? throw new Exception("Stock item not of type StockItemCorporate");

            // Only unique items are blocked here; a bulk item can be booked in while other units
            // are already in service or repair.
            if (itemCorporate.Unique) //Unique
            {
                if (item.StatusCode == (int)StockItem.ItemStatusEnum.Service || item.StatusCode == (int)StockItem.ItemStatusEnum.Repair || itemCorporate.OnSiteServRep)
                {
                    this.RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Information, "", this.textManager.ItemAlreadyInServiceOrRepair));
                    // success is still false at this point.
                    return success;
                }
            }

            // check for supplier recalls
            if (!ignoreSupplierRecalls && this.ActionSupplierRecalls(itemCorporate.SupplierRecalls, itemCorporate))
            {
                // The recall event has been raised; the search resumes only if the listener runs
                // the postback's continue action.
                return false;
            }


            // Switches the form from search to book-in mode.
            this.State.State = BookInFormState.StateEnum.BookIn;
            this.State.ItemNo = item.ItemNo;
            this.State.GroupCode = item.GrpCode;
            this.State.Meter = (int)item.Meter;
            this.State.StartDate = DateTime.Now;
            // Defaults to a one-day window starting now.
            this.State.EndDate = DateTime.Now.AddDays(1);

            this.State.ItemDesc1 = item.Description;
            this.State.ItemDesc2 = item.Description2;
            this.State.ItemDesc3 = item.Description3;
            this.State.Barcode = item.Barcode;
            this.State.SerialNo =item.SerialNo; 
            this.State.Unique = item.Unique;

            // A unique item is a single unit, so quantity is fixed at 1 and locked; bulk items
            // start at 0 for the user to enter.
            if (item.Unique)
            {
                this.State.Quantity = "1";
                this.State.EnableQuantity = false;
            }
            else
            {
                this.State.Quantity = "0";
            }

            // Service levels and test codes are loaded before the preselected service is matched
            // against ServiceLevelList.
            this.GetServiceLevels(itemCorporate);

            this.GetTestCodes();

            if (!String.IsNullOrWhiteSpace(this.selectedService))
            {
                // ServiceLevel is an index into the '|'-split list; a name that is not in the list
                // gives -1.
                this.State.ServiceLevel = this.State.ServiceLevelList.IndexOf(this.selectedService);
            }

            success = true;
            // Raised before the depot and stock checks, so the form shows the item even if a later
            // check stops the flow.
            this.RaiseStateChanged();

            if (((ISettingsManager)session).IsCorporate)
            {
                // For example, with the option on, session depot A and item depot B, the question
                // is raised and the method returns true without running the stock check.
                if (((ISettingsManager)session).MobileSystemOptions.ConfirmBookInOutItemFromOtherDepot && item.CurrentDepot != ((ISettingsManager)session).Depot)
                {
                    var eventArgs = new ItemOtherDepotContinueQuestionEventArgs()
                    {
                        Title = this.textManager.BookInTitle,
                        Message = String.Format(textManager.ItemInOtherDepotProceed, item.ItemNo),
                    };

                    this.RaiseShowItemOtherDepotQuestion(eventArgs);
                }
                else
                {
                    // The result of the stock check replaces success in this branch.
                    return CheckStockAvailability(true);
                }
            }
            
            // Non-corporate sessions stop here with true and never run the stock check.
            return success;
        }

        /// <summary>
        /// Returns true, after raising SupplierRecallsFound, only when recall functionality is
        /// enabled and the list holds at least one recall.
        /// </summary>
        bool ActionSupplierRecalls(List<SupplierRecallDTO> supplierRecalls, StockItemCorporate item)
        {
            if (!((ISettingsManager)session).SystemOptions.SupplierRecallFunctionality)
            {
                return false;
            }

            if (supplierRecalls.Count > 0)
            {
                SupplierRecallWarningPostBack postback = BuildPostback(item, supplierRecalls);

                this.SupplierRecallsFound?.Invoke(this, new SupplierRecallsFoundEventArgs(postback));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the postback the recall listener acts on.
        /// </summary>
        SupplierRecallWarningPostBack BuildPostback(StockItemCorporate item, List<SupplierRecallDTO> supplierRecalls)
        {
            // Unique and bulk items get different recall message types.
            SupplierRecallEnums.SupplierRecallMessageType messageType = item.Unique ? SupplierRecallEnums.SupplierRecallMessageType.UniqueItem : SupplierRecallEnums.SupplierRecallMessageType.BulkItem;

            return new SupplierRecallWarningPostBack(() =>
            {
                // Continue action: repeats the search with recalls ignored, so the event is not
                // raised again.
                SearchForItem(item.ItemNo, true);
            }, () =>
            {
                // Alternative action: queues a BookOut transaction built from the item's book-in
                // parameters, then resets the controller.
                session.SaveTransaction(TransactionType.BookOut, ItemHelperCorporate.BuildBookinParameters(item.ItemNo, session));
                Reset();
            }, messageType: messageType, supplierRecalls: supplierRecalls);
        }

        /// <summary>
        /// Queues a provisional in-house workshop job with one line for the item; nothing is sent
        /// here, the transaction is only saved locally.
        /// </summary>
        private void CreateJob(string itemNo, decimal quantity, WorksOrderItem.TypeEnum jobItemType, string shortDesc, string testCode, string serviceTypeCode, bool overrideShortage)
        {
            //Build header
            var jobHeader = new CreateWorkshopJobParameters.CreateJobHdrParameters()
            {
                Acct = string.Empty,
                AcctName = string.Empty,
                Depot = ((ISettingsManager)this.session).Depot,
                JobType = WorksOrder.TypeEnum.InHouseRepair,
                JobManager = string.Empty,
                MobileUsername = ((ISettingsManager)this.session).Userlicence.Username,
                RecId = Support.GetDummyRecId(session.AppSettings.ProductType),
                JobDate = DateTime.Now,
                EstimatedCompletionDate = DateTime.Now,
                HeaderStatus = WorksOrder.StatusEnum.Provisional,
                CreatePushNotification = false,
                ContNo = string.Empty,
                WSJCostLinking = true,
                ShortDesc = shortDesc,
                ShowExtraWSJStatuses = true,
                CreateWSJInItemDepot = false,
                RunCode = "WOP"

            };

            //Build Items
            var items = new List<CreateWorkshopJobParameters.CreateJobItemParameters>
            {
                new CreateWorkshopJobParameters.CreateJobItemParameters
                {
                    // OnSite below is 0 off site; on site it is 1 when State.Type is 1 and 2 for
                    // any other type.
                    ItemNo = itemNo,
                    JobItemType = jobItemType,
                    Quantity = quantity,
                    UpdateLastService = true,
                    ItemRecId = Support.GetDummyRecId(session.AppSettings.ProductType),
                    TestCodes = new Dictionary<string, string>(),
                    StCode = string.IsNullOrWhiteSpace(serviceTypeCode) ? null : serviceTypeCode,
                    Memo = State.Details,
                    ManualStatus = WorksOrderItem.ManualStatusEnum.Provisional,
                    OverrideStockCheck = overrideShortage,
                    OnSite = State.IsOnSiteServiceRepair ? State.Type == 1 ? 1 : 2 : 0,
                    Metered = State.Meter>0,
                    MeterReading = State.Meter
                },
            };

            // The test code is added once, keyed by its code, only when one was chosen.
            if (!string.IsNullOrWhiteSpace(testCode) && !items[0].TestCodes.ContainsKey(testCode))
            {
                items[0].TestCodes.Add(testCode, Support.GetDummyRecId(session.AppSettings.ProductType));
            }

            var parameters = new CreateWorkshopJobParameters
            {
                JobHdrCreationDetails = jobHeader,
                JobItemCreationDetails = items,
            };

            //Save to local store to be called later
            this.session.SaveTransaction(TransactionType.CreateWorkshopJob, parameters);
        }

        /// <summary>
        /// Create transaction for current service or repair book-in
        /// </summary>
        protected override void CreateTransaction(string newRecId, string serviceLevelCode,bool overrideShortage)
        {
            // The workshop-job path needs all three options on; any one off falls back to the
            // book-out transaction.
            if (((ISettingsManager)this.session).SystemOptions.AlwaysCreateInWorkshopJob
                    && ((ISettingsManager)this.session).SystemOptions.AllowWorkshopServiceAndRepairs
                    && ((ISettingsManager)this.session).SystemOptions.BackToBackWorkshopJobs)
            {
                //Create Workshop job
                WorksOrderItem.TypeEnum itemType = this.State.Type==0 ?  WorksOrderItem.TypeEnum.Service : WorksOrderItem.TypeEnum.Repair;
                // State.Type 0 means service; any other value is treated as repair.
                string shortDesc = State.Type == 0 ? "Service Book-In " + State.ItemNo : "Repair Book-In " + State.ItemNo;
                // Only a service with ServiceLevel above 0 sends a service type code; index 0
                // sends none.
                string wsjServiceTypeCode = State.Type == 0 && State.ServiceLevel > 0 ? serviceLevelCode : string.Empty;
                // Quantity goes through ConvertToDouble here, while the other path converts the
                // string straight to decimal.
                CreateJob(State.ItemNo, Convert.ToDecimal(this.State.Quantity.ConvertToDouble()), itemType, shortDesc, State.SelectedTestCode, wsjServiceTypeCode, overrideShortage);
            }
            else
            {
                // Combines State.Type and the on-site flag into one of four service/repair kinds.
                var serviceRepairType = this.State.Type == 0 ? State.IsOnSiteServiceRepair ? ServiceRepairTypeEnum.OnSiteService : ServiceRepairTypeEnum.InHouseService
                                : State.IsOnSiteServiceRepair ? ServiceRepairTypeEnum.OnSiteRepair : ServiceRepairTypeEnum.InHouseRepair;

                // Depot is the item's current depot when DepotOverride is set, otherwise the
                // session depot.
                var parameters = new BookInServiceParameters
                {
                    Type = serviceRepairType,
                    UserName = ((ISettingsManager)this.session).Userlicence.Username,
                    Depot = this.State.DepotOverride ? this.State.ItemCurrDepot : ((ISettingsManager)this.session).Depot,
                    EndDate = this.State.EndDate,
                    StartDate = this.State.StartDate,
                    Quantity = Convert.ToDecimal(this.State.Quantity),
                    ItemNumber = this.State.ItemNo,
                    TranDate = DateTime.Now,
                    TestCode = this.State.SelectedTestCode,
                    IsOnSiteServiceRepair = this.State.IsOnSiteServiceRepair,
                    OnSiteContNo = this.State.OnSiteContNo,
                    StockCheckOverride = this.State.StockChecked
                };

                // As in the workshop path, level index 0 leaves both ServiceCode and ServiceType
                // unset.
                if (this.State.Type == 0 && this.State.ServiceLevel > 0)
                {
                    if (((ISettingsManager)this.session).SystemOptions.AlternateServiceTypes)
                    {
                        parameters.ServiceCode = serviceLevelCode;
                    }
                    else
                    {
                        // Without alternate service types the code is passed as a number, so it
                        // must parse as a decimal.
                        parameters.ServiceType = Convert.ToDecimal(serviceLevelCode);
                    }
                }

                // Blank details are left unset rather than sent empty.
                if (!string.IsNullOrWhiteSpace(this.State.Details))
                {
                    parameters.Details = this.State.Details;
                }


                parameters.NewRecId = newRecId;

                // Parameters travel as JSON text inside a legacy BookOut transaction under the
                // BookOutDetails key.
                var paramDetails = Newtonsoft.Json.JsonConvert.SerializeObject(parameters);
                var transaction = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(CommonData.Enums.TransactionType.BookOut);
                transaction.Parameters.Add(ParameterType.BookOutDetails, paramDetails);

                this.session.SaveTransaction(transaction);
            }
        }
    }
}

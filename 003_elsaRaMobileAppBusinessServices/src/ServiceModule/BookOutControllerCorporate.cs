/*
 * Handles booking an item out in the corporate version of the app. BookoutItem first checks that
 * the loaded service record has a type. It then saves the corporate book-out transaction, updates
 * local data and runs the save action, and for outside services it also completes the supplier
 * recall. After that it hands the record's pending supplier recalls to subscribers of
 * SupplierRecallsFound, through a postback that can save a book-in and finish the activity.
 * SearchForItem looks up the service record for an item number, copies its fields into State and
 * warns about services that are due. It then either opens the advanced search or asks before the
 * user works on an item held in another depot.
 */
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
    using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
    using elsaRa.Mobile.CommonData.Enums;
    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
    using Newtonsoft.Json;

    public class BookOutControllerCorporate : BookOutController
    {
        public BookOutControllerCorporate(IAppServices session, IImageLoader imageLoader, IServiceHelper serviceHelper, IBookOutTextManager textManager, ITestHelper testHelper)
            : base(session, imageLoader, serviceHelper, textManager, testHelper)
        {
        }

        public event EventHandler<SupplierRecallsFoundEventArgs> SupplierRecallsFound;

        public override void BookoutItem()
        {
            // The check runs before anything is saved, so a missing state, service record or type
            // stops the book-out with no transaction written.
            if (this.State?.ServiceRecord?.Type == null)
            {
                throw new NullReferenceException("Unable to get Type");
            }

            // The book-out transaction is queued first, then the local update and the save action
            // run, and the recall transaction follows only for outside services.
            this.DoBookOutTransaction();
            this.DoBookOutLocal();
            this.SaveAction();
            if (this.State.ServiceRecord.Type == StockItemServiceRecord.ServiceTypeEnum.OutsideService)
            {
                this.DoCompleteSupplierRecallTransaction();
            }

            // Only recalls with Status 0 are passed on; an empty list makes ActionSupplierRecall
            // return without raising the event.
            var postedRecalls = this.State.ServiceRecord.SupplierRecalls.Where(a => a.Status == 0).ToList();
            this.ActionSupplierRecall(postedRecalls, this.State.ServiceRecord);

            // The recalls were gathered from State before this Reset, so clearing the state does
            // not affect the postback already handed to subscribers.
            this.Reset();
            if (this.State.FinishOnSave)
            {
                this.RaiseFinishActivity();
            }
        }

        public override bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            this.State.SearchText = itemNo;
            var searchSuccessful = false;

            if (!string.IsNullOrWhiteSpace(itemNo))
            {
                // SearchHistoryRecId is used for this lookup only and is cleared straight after,
                // so a later search does not reuse it.
                var items = this.serviceHelper.GetItemServiceRecord(itemNo, this.session.Depot, this.SearchHistoryRecId, false, false);
                this.SearchHistoryRecId = null;

                StockItemServiceRecord item = null;

                // When several records match, only the first one is loaded; with no match, item
                // stays null and the search counts as failed.
                if (items.Count > 0)
                {
                    item = items[0];
                }

                if (item != null)
                {
                    searchSuccessful = true;
                    this.LoadItem(item);
                    this.State.ItemDesc1 = item.ItemDesc1;
                    this.State.ItemDesc2 = item.ItemDesc2;
                    this.State.ItemDesc3 = item.ItemDesc3;
                    this.State.ItemNo = item.ItemNo;
                    this.State.ItemBarcode = item.Barcode;
                    this.State.ItemSerialNo = item.SerialNo;
                    this.State.IsItemMetered = item.IsItemMetered;
                    this.State.IsCustomerEquipment = item.IsCustomerEquipment;
                    this.State.FailedTestInCorp = item.FailedTests;
                    this.State.OnSite = item.OnSite;
                    this.State.HistoryRecID = item.InspRecId;
                    this.State.CurrentDepot = item.Depot;
                    this.State.AwaitingApproval = item.AwaitingApproval;
                    this.GetServicesDueWarning();
                }
            }

            // State-changed is raised on both success and failure, before any follow-up dialog.
            this.RaiseStateChanged();

            // On failure the advanced search opens with the typed text. On success, a question is
            // raised only in a corporate session with ConfirmBookInOutItemFromOtherDepot set and
            // the item's depot differing from the session depot; the message format receives
            // itemNo as its first argument.
            if (!searchSuccessful)
            {
                this.RaiseShowAdvancedSearch(itemNo);
            }
            else if (this.session.IsCorporate && this.session.MobileSystemOptions.ConfirmBookInOutItemFromOtherDepot && this.State.CurrentDepot != this.session.Depot)
            {
                ItemOtherDepotContinueQuestionEventArgs args = new ItemOtherDepotContinueQuestionEventArgs
                {
                    Title = this.textManager.BookOutTitle(),
                    Message = string.Format(this.textManager.ItemInOtherDepotProceed(), itemNo),
                };

                RaiseShowItemOtherDepotQuestion(args);
            }

            return searchSuccessful;
        }

        /// <summary>
        /// ServicesDueList holds a JSON array of ServiceType. A blank string or an empty array
        /// shows nothing; otherwise one warning lists every due service.
        /// </summary>
        private void GetServicesDueWarning()
        {
            if (string.IsNullOrWhiteSpace(this.State.ServiceRecord.ServicesDueList))
            {
                return;
            }

            var dueList = JsonConvert.DeserializeObject<List<ServiceType>>(this.State.ServiceRecord.ServicesDueList);
            if (dueList.Count == 0)
            {
                return;
            }

            var heading = string.Format(this.textManager.ItemHasTheFollowingServicesDue(), this.State.ServiceRecord.ItemNo);
            var content = "";
            foreach (var serviceType in dueList)
            {
                // Each service becomes one "Code: Description" line, so entries A/"Annual" and
                // B/"Brakes" give "A: Annual" and "B: Brakes" on separate lines, each ending in a
                // newline.
                content = content + serviceType.Code + ": " + serviceType.Description + Environment.NewLine;
            }

            this.RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, heading, content));
        }

        /// <summary>
        /// The event fires only when there is at least one recall and the system option
        /// SupplierRecallFunctionality is on; with no subscriber nothing happens.
        /// </summary>
        private void ActionSupplierRecall(List<SupplierRecallDTO> supplierRecalls, StockItemServiceRecord item)
        {
            if (supplierRecalls.Count <= 0 || !this.session.SystemOptions.SupplierRecallFunctionality)
            {
                return;
            }

            var postback = BuildPostback(item, supplierRecalls);
            this.SupplierRecallsFound?.Invoke(this, new SupplierRecallsFoundEventArgs(postback));
        }

        /// <summary>
        /// The first callback does nothing. The second saves a BookIn transaction built from the
        /// item number and then finishes the activity. Unique items are reported as Asset recalls,
        /// all others as Stock.
        /// </summary>
        private SupplierRecallWarningPostBack BuildPostback(StockItemServiceRecord item, List<SupplierRecallDTO> supplierRecalls)
        {
            void DontBookInToService()
            {
            }

            var situation = item.Unique ? SupplierRecallEnums.SupplierRecallMessageType.Asset : SupplierRecallEnums.SupplierRecallMessageType.Stock;
            var postback = new SupplierRecallWarningPostBack(DontBookInToService, () =>
            {
                this.session.SaveTransaction(TransactionType.BookIn, ItemHelperCorporate.BuildBookinParameters(item.ItemNo, this.session));
                this.RaiseFinishActivity();
            }, situation, supplierRecalls, string.Empty, string.Empty);
            return postback;
        }

        /// <summary>
        /// Colour is sent as 0 and the due date as the null date, and blank details become an empty
        /// string. Quantity and MeterNew are strings converted with Convert.ToDecimal under the
        /// current culture, so null gives 0 and non-numeric text throws FormatException.
        /// </summary>
        protected override void DoBookOutTransaction()
        {
            var parameters = new BookOutServiceParameters
            {
                Username = this.session.Userlicence.Username,
                CurrentColour = 0,
                CurrentDueDate = CommonData.Enums.NullDate.nullDate,
                Depot = this.State.ServiceRecord.Depot,
                Details = string.IsNullOrWhiteSpace(this.State.Details) ? string.Empty : this.State.Details,
                HistoryRecId = this.State.HistoryRecID,
                LastServiceDate = this.State.LastServiceDate,
                Quantity = Convert.ToDecimal(this.State.Quantity),
                TranDate = DateTime.Now,
                UpdateLastService = this.State.UpdateLastServiceDate,
                OdoMeter = Convert.ToDecimal(this.State.MeterNew),
                BookOutFail = BookOutFail,
                ServiceType = this.State.ServiceRecord.ServiceCode,
                UserLanguageId = this.session.Userlicence?.LanguageId,
            };

            this.session.SaveTransaction(TransactionType.BookOutCorp, parameters);
        }
    }
}

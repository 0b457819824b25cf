/*
 * Corporate add-item controller whose item search adds three gates before filling the form: an
 * online approved-part check against the job's parent item, a supplier-recall check that hands the
 * choice to the UI, and, when PO requests apply, an early availability check that proposes a
 * back-order with supplier and buy price. A recall hit raises SupplierRecallsFound with a postback
 * whose callbacks either repeat the search ignoring recalls or save a booked-in item transaction.
 * Validation, saving and form state come from the base controller.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class AddItemControllerCorporate : AddItemController
    {
        /// <summary>
        /// Raised instead of selecting the item when it has supplier recalls.
        /// </summary>
        public event EventHandler<SupplierRecallsFoundEventArgs> SupplierRecallsFound;


        public AddItemControllerCorporate(IAppServices session,
            IStockItemAvailabilityHelper availabilityHelper,
            IAddItemTextManager textManager,
            string jobJson,
            string parentRecId,
            string parentItemNo,
            bool fromCreation) :
            base(session, availabilityHelper, textManager, jobJson, parentRecId, parentItemNo, fromCreation)
        {
        }

        public override bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            // Public searches always run the recall check; only the recall postback skips it.
            return SearchForItem(itemNo, false, overrideConfiguredSearch);
        }

        private bool SearchForItem(string itemNo, bool ignoreSupplierRecalls, bool overrideConfiguredSearch = false)
        {
            // Uses a new corporate helper instead of the base product-specific one, and passes
            // overrideConfiguredSearch through to it.
            ItemHelperCorporate itemHelperCorporate = new ItemHelperCorporate(session);
            StockItem item = itemHelperCorporate.GetItem(itemNo, session.Depot, StockItemEnums.SearchActive.Both, StockItemEnums.SearchUnique.Both, string.Empty, StockItemEnums.SearchType.NotServiceOrRepair, "", StockItemIdentifierEnum.ItemNo, string.Empty, overrideConfiguredSearch: overrideConfiguredSearch);

            if (item == null)
            {
                RaiseShowAdvancedSearch(itemNo);
                return false;
            }
            // Anything but a StockItemCorporate throws, since the checks below read corporate-only
            // fields.
            if (!(item is StockItemCorporate corporateItem))
            {
                throw new Exception("Stock item not of type StockItemCorporate");
            }

            // With approved parts enabled, each failure warns and returns false without touching
            // State: offline, a failed or empty check, or a part flagged as not approved.
            if ((session as IAppServices).MobileSystemOptions.EnabledApprovedParts)
            {
                if (session.Online)
                {
                    var approvedPartParameter = new CheckApprovedPartParameter
                    {
                        JobParentItemNo = parentItemNo,
                        JobPartItemNo = corporateItem.ItemNo,
                    };

                    var result = session.ExecuteTransaction(TransactionType.Find_ApprovedPartsByNumber, approvedPartParameter);
                    if (result != null && result.Success && !string.IsNullOrWhiteSpace(result.DataString))
                    {
                        // The data string is a JSON boolean; true marks the part as not approved
                        // for the parent item.
                        corporateItem.IsNotApprovedSparePart = JsonConvert.DeserializeObject<bool>(result.DataString);
                        if (corporateItem.IsNotApprovedSparePart)
                        {
                            RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, "", Strings.UnapprovedPartError));
                            return false;
                        }
                    }
                    else
                    {
                        RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, "", Strings.UnableToCheck));
                        return false;
                    }
                }
                else
                {
                    RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, "", Strings.WorkingOffline));
                    return false;
                }
            }

            // Recalls stop the search here; the item is selected only if the postback's re-search
            // callback runs.
            if (!ignoreSupplierRecalls && ActionSupplierRecalls(corporateItem.SupplierRecalls, corporateItem))
            {
                return false;
            }

            State.ItemRecId = item.RecId;
            State.ItemNo = item.ItemNo;
            State.ItemDesc = item.Description;
            State.State = AddItemFormState.StateEnum.ItemSelected;
            State.Quantity = "1";
            State.UniqueItem = item.Unique;
            // A missing item depot falls back to the session depot.
            State.Depot = item.Depot ?? session.Depot;
            State.BackOrder = false;

            // Checks stock at selection time with the same count of unsaved rows as SaveItem, so a
            // shortage becomes a back-order before the user saves.
            if (session.MobileSystemOptions.PORequest && !FromCreation && DoStockCheck())
            {
                /* Check availability */
                // Out calculation of existing stock usage
                List<JobWizardFormStateAllocation> allocations = session.DBApp.GetTable<JobWizardFormStateAllocation>().Where(a => a.ReadOnly == false && a.ItemNo == State.ItemNo).ToList();
                double quantity = allocations.Sum(a => a.Quantity);

                if (session.Online)
                {
                    var availability = availabilityHelper.CheckAvailability(State.ItemNo, DataTypeConversions.ConvertToDouble(State.Quantity) + quantity, State.ItemRecId);

                    // Reserved and NotAvailable are handled alike here, whereas SaveItem asks for
                    // an override on Reserved.
                    if (availability == StockItemEnums.ItemAvailability.NotAvailable || availability == StockItemEnums.ItemAvailability.Reserved)
                    {
                        // If the supplier lookup fails, Reset below discards this flag along with
                        // the selected item.
                        State.BackOrder = true;
                        GetSupplierAndBuyPriceParameters param = new GetSupplierAndBuyPriceParameters
                        {
                            Date = DateTime.Now,
                            Depot = this.session.Depot,
                            ItemNumber = State.ItemNo
                        };
                        JSONResult jresult = session.ExecuteTransaction<GetSupplierAndBuyPriceParameters>(elsaRa.Mobile.CommonData.Enums.TransactionType.Get_SupplierAndBuyPrice, param);
                        if (jresult != null && jresult.Success && !string.IsNullOrWhiteSpace(jresult.DataString))
                        {
                            SupplierAndBuyPriceDTO supplierAndPriceOfItem = JsonConvert.DeserializeObject<SupplierAndBuyPriceDTO>(jresult.DataString);
                            State.Supplier = supplierAndPriceOfItem.Supplier;
                            State.SupplierPrice = supplierAndPriceOfItem.BuyPrice;

                            if (string.IsNullOrWhiteSpace(State.Supplier) || State.SupplierPrice == decimal.Zero)
                            {
                                RaiseShowMessage(new ShowMessageEventArgs(
                                    ShowMessageEventArgsBase.MessageType.Warning,
                                    string.Empty,
                                    textManager.CannotFindSupplierInfo));
                                Reset();
                            }
                        }
                        else
                        {
                            RaiseShowMessage(new ShowMessageEventArgs(
                                ShowMessageEventArgsBase.MessageType.Warning,
                                string.Empty,
                                textManager.CannotFindSupplierInfo));
                            Reset();
                        }
                    }
                }
                else
                {
                    RaiseShowMessage(new ShowMessageEventArgs(
                    ShowMessageEventArgsBase.MessageType.Warning,
                    string.Empty,
                    textManager.CannotFindSupplierInfo));
                    Reset();
                }

            }
            // Raised on every path that gets past the recall check.
            RaiseFormStateChanged();

            return true;
        }

        private bool ActionSupplierRecalls(List<SupplierRecallDTO> supplierRecalls, StockItemCorporate item)
        {
            var itemHelper = new ItemHelperCorporate(session);
            // Any recall at all raises the event and reports the item as handled.
            if (supplierRecalls.Count > 0)
            {
                var postback = BuildPostback(item, supplierRecalls);
                SupplierRecallsFound?.Invoke(this, new SupplierRecallsFoundEventArgs(postback));
                return true;
            }
            return false;
        }

        private SupplierRecallWarningPostBack BuildPostback(StockItemCorporate item, List<SupplierRecallDTO> supplierRecalls)
        {
            // Unique items get the Dataplate message type, others a plain Warning.
            var supplierRecallMessageType = item.Unique
                ? SupplierRecallEnums.SupplierRecallMessageType.Dataplate
                : SupplierRecallEnums.SupplierRecallMessageType.Warning;

            return new SupplierRecallWarningPostBack(
                () => SearchForItem(item.ItemNo, true),
                () =>
                {
                    var bookinParameters = ItemHelperCorporate.BuildBookinParameters(item.ItemNo, session);
                    session.SaveTransaction(elsaRa.Mobile.CommonData.Enums.TransactionType.Save_BookedInItemforWorkshopCorporate, bookinParameters);
                },
                supplierRecallMessageType, 
                supplierRecalls, 
                "", 
                "");
        }
    }
}

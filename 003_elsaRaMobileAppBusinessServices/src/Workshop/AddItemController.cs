/*
 * Drives the add-item form of a works-order job: Initialize loads saved form state from the local
 * database, SetItemType and SearchForItem fill it, ValidateSave checks quantity and text, and
 * SaveItem turns it into a JobWizardFormStateAllocation row. When online and the job has started,
 * SaveItem first checks stock for stock items, counting quantities already in unsaved rows.
 * NotAvailable clears the form with a warning and Reserved raises RequestOverride, unless PO
 * requests apply, in which case a supplier and price are looked up so the next save stores a
 * back-order. UI updates go out through FormStateChanged, ShowMessage and ShowAdvancedSearchItem.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class AddItemController : IItemSearch
    {
        /// <summary>
        /// Item type codes kept in State.ItemType; GetTypeList returns labels in the same order as
        /// these values.
        /// </summary>
        public const int ItemTypeItem = 0;
        public const int ItemTypeText = 1;
        public const int ItemTypePartRequest = 2;
        protected IAppServices session;
        private ItemHelper itemHelper;
        /// <summary>
        /// Deserialised once from jobJson; in this class only its Status is read, by DoStockCheck.
        /// </summary>
        private WorksOrder job;
        private List<ApprovedPartsResult> spareparts;
        protected IStockItemAvailabilityHelper availabilityHelper;
        protected IAddItemTextManager textManager;
        /// <summary>
        /// Copied onto every saved allocation as ParentRecId; parentItemNo is read by the corporate
        /// subclass's approved-part check.
        /// </summary>
        protected string parentRecId;
        protected string parentItemNo;

        public AddItemController(IAppServices session, IStockItemAvailabilityHelper availabilityHelper, IAddItemTextManager textManager, string jobJson, string parentRecId, string parentItemNo, bool fromCreation)
        {
            this.session = session ?? throw new NullReferenceException("session");
            this.availabilityHelper = availabilityHelper ?? throw new NullReferenceException("availabilityHelper");
            this.textManager = textManager ?? throw new NullReferenceException("textManager");
            this.itemHelper = ItemHelper.GetProductSpecificInstance(session);
            this.job = JsonConvert.DeserializeObject<WorksOrder>(jobJson);
            this.parentRecId = parentRecId;
            this.parentItemNo = parentItemNo;
            this.FromCreation = fromCreation;
        }
        /// <summary>
        /// True when adding during job creation; it hides the part-request type and turns off the
        /// back-order path.
        /// </summary>
        public bool FromCreation { get; set; }

        public AddItemFormState State { get; private set; }

        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        public event EventHandler RequestOverride;

        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        public event EventHandler FormStateChanged;

        public void Initialize()
        {
            // State stays null until this or Reset runs, so call one of them before any member
            // that reads State.
            State = session.DBApp.LoadSingle<AddItemFormState>();

            // Office sessions take Recharge from the system option, replacing the stored value.
            if ((session as IAppServices).IsOffice) State.Recharge = session.MobileSystemOptions.SetWsjPartsAsRechargeable;
        }

        public void SaveState()
        {
            // Persists the current form so a later Initialize restores it.
            session.DBApp.FlushSingle(State);
        }

        public void RaiseFormStateChanged()
        {
            if (FormStateChanged != null)
            {
                FormStateChanged(this, new EventArgs());
            }
        }

        public void Reset()
        {
            // Replaces the whole state instead of clearing fields, so the selected item,
            // back-order flag and supplier are all dropped.
            this.State = new AddItemFormState();
            this.RaiseFormStateChanged();
        }

        public void SetItemType(int itemType)
        {
            // Choosing the current type keeps all fields; any change clears the entered item and
            // part-request fields.
            if (itemType != State.ItemType)
            {
                // An unknown code leaves ItemType and Quantity as they were but still clears the
                // fields below.
                if ((itemType == AddItemController.ItemTypeItem) || (itemType == AddItemController.ItemTypeText) || itemType == AddItemController.ItemTypePartRequest)
                {
                    State.ItemType = itemType;
                    State.Quantity = "1";
                }
                State.ItemNo = string.Empty;
                State.ItemDesc = string.Empty;
                State.PartNumber = string.Empty;
                State.AfterMarketPartNumber = string.Empty;
                State.Supplier = string.Empty;
                State.Reason = string.Empty;
                State.Description = string.Empty;
                State.Price = string.Empty;
            }

            // Raised even when nothing changed, so the UI always redraws.
            this.RaiseFormStateChanged();
        }

        public List<string> GetTypeList()
        {
            // Part requests are offered only with PO requests enabled and outside job creation.
            if (session.MobileSystemOptions.PORequest && !FromCreation)
            {
                return new List<string>() { textManager.Item, textManager.Text, textManager.PartRequest };
            }
            else
            {
                return new List<string>() { textManager.Item, textManager.Text };
            }
        }

        public virtual bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            StockItem item = itemHelper.GetItem(itemNo, session.Depot, StockItemEnums.SearchActive.Both, StockItemEnums.SearchUnique.Both, string.Empty, StockItemEnums.SearchType.NotServiceOrRepair, "", StockItemIdentifierEnum.ItemNo, string.Empty);

            // No match passes the typed text to the advanced search and leaves State untouched.
            if ((object)item == null)
            {
                RaiseShowAdvancedSearch(itemNo);
                return false;
            }
            else
            {
                // Selecting an item resets quantity to 1 and clears any earlier back-order flag.
                State.ItemRecId = item.RecId;
                State.ItemNo = item.ItemNo;
                State.ItemDesc = item.Description;
                State.State = AddItemFormState.StateEnum.ItemSelected;
                State.Quantity = "1";
                State.UniqueItem = item.Unique;
                State.Depot = item.Depot;
                State.BackOrder = false;
                RaiseFormStateChanged();
                return true;
            }
        }

        public string ValidateSave()
        {
            double qty;
            // Returns the first failing message, or an empty string when valid: "abc" fails as
            // non-numeric, "0" or "-2" as not above zero, "3" passes.
            if (!double.TryParse(State.Quantity, out qty))
            {
                return textManager.QuantityMustBeNumeric;
            }
            else if (qty <= 0)
            {
                return textManager.QuantityMustBeAboveZero;
            }

            // Only text lines need a description here.
            if (State.ItemType == ItemTypeText && string.IsNullOrEmpty(State.ItemDesc))
            {
                return string.Format(textManager.EntityRequired, textManager.Item);
            }

            return string.Empty;
        }

        public bool SaveItem(bool overrideShortage)
        {
            bool saved = false;
            // Starts as Available so that when no stock check runs the item is saved at once.
            StockItemEnums.ItemAvailability check = StockItemEnums.ItemAvailability.Available;

            if (State.ItemType == ItemTypePartRequest)
            {
                // Part requests need every request field, quantity included, before anything else
                // runs.
                if (!ValidateRequest())
                {
                    this.RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, textManager.MustPopulateAllFieldsForPartRequest));
                    return false;
                }
            }

            // Skipped for a back-order already proposed, for an override, and when DoStockCheck
            // declines.
            if ((!State.BackOrder) && (!overrideShortage) && DoStockCheck())
            {
                /* Check availability */
                // Out calculation of existing stock usage
                List<JobWizardFormStateAllocation> allocations = session.DBApp.GetTable<JobWizardFormStateAllocation>().Where(a => a.ReadOnly == false && a.ItemNo == State.ItemNo).ToList();
                // Unsaved rows for the same item count against stock: rows of 2 and 3 plus a form
                // quantity of 1 are checked as 6.
                double quantity = allocations.Sum(a => a.Quantity);

                check = availabilityHelper.CheckAvailability(State.ItemNo, DataTypeConversions.ConvertToDouble(State.Quantity) + quantity, State.ItemRecId);

                if (check == StockItemEnums.ItemAvailability.NotAvailable)
                {
                    // With PO requests on, a shortage becomes a back-order proposal:
                    // GetSupplierAndPrice sets BackOrder and this returns false, so the next
                    // SaveItem skips the check and saves with CreatePORequest set.
                    if (session.MobileSystemOptions.PORequest && !FromCreation)
                    {
                        GetSupplierAndPrice();
                        RaiseFormStateChanged();
                        return false;
                    }
                    else
                    {
                        // Without PO requests the form is cleared and nothing is saved, because
                        // check is no longer Available.
                        this.RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, textManager.InsufficientStock));
                        this.Reset();
                    }
                }
                else if (check == StockItemEnums.ItemAvailability.Reserved)
                {
                    if (session.MobileSystemOptions.PORequest && !FromCreation)
                    {
                        GetSupplierAndPrice();
                        RaiseFormStateChanged();
                        return false;
                    }
                    else
                    {
                        // Nothing is saved here: check stays Reserved, so the method returns false
                        // after asking for an override.
                        this.RaiseOverride();
                    }
                }
            }

            if (check == StockItemEnums.ItemAvailability.Available)
            {
                // For plain items BackOrder also sets CreatePORequest; Supplier and Price hold
                // what GetSupplierAndPrice found when a back-order was proposed.
                JobWizardFormStateAllocation allocation = new JobWizardFormStateAllocation { RecId = string.Empty, ItemNo = State.ItemNo, ItemDesc = State.ItemDesc, Quantity = State.Quantity.ConvertToDouble(), Recharge = State.Recharge, ReadOnly = false, BackOrder = State.BackOrder, CreatePORequest = State.BackOrder, Supplier = State.Supplier, Price = State.SupplierPrice };

                if (State.ItemType == ItemTypeText)
                {
                    // Text lines never back-order or create a PO request.
                    allocation.AllocationType = WorksOrderAllocation.TypeEnum.Line;
                    allocation.BackOrder = false;
                    allocation.CreatePORequest = false;
                }
                else if (State.ItemType == ItemTypePartRequest)
                {
                    allocation.AllocationType = WorksOrderAllocation.TypeEnum.PartsRequest;
                    // The description joins the six request fields, each followed by a space and a
                    // line break.
                    allocation.ItemDesc = State.PartNumber + " " + Environment.NewLine +
                                          State.AfterMarketPartNumber + " " + Environment.NewLine +
                                          State.Supplier + " " + Environment.NewLine +
                                          State.Reason + " " + Environment.NewLine +
                                          State.Description + " " + Environment.NewLine +
                                          State.Price + " " + Environment.NewLine;
                    allocation.BackOrder = false;
                    allocation.PartNumber = State.PartNumber;
                    allocation.AfterMarketPartNumber = State.AfterMarketPartNumber;
                    allocation.Supplier = State.Supplier;
                    allocation.Reason = State.Reason;
                    allocation.Description = State.Description;
                    // For part requests the typed price replaces the looked-up supplier price.
                    allocation.Price = State.Price.ConvertToDecimal();
                    allocation.CreatePORequest = true;
                }
                else
                {
                    allocation.AllocationType = WorksOrderAllocation.TypeEnum.ItemNo;
                }
                allocation.Status = textManager.New;
                allocation.ParentRecId = parentRecId;
                allocation.Depot = State.Depot;
                allocation.OverrideShortage = overrideShortage;

                // The unsaved row gets a dummy id from Support for the product type, while RecId
                // stays empty.
                var dummyRecId = Support.GetDummyRecId(session.AppSettings.ProductType);
                allocation.NewRecId = dummyRecId;
                session.DBApp.Save(allocation);
                saved = true;
                // Clearing after a save readies the form for the next item.
                this.Reset();
            }

            return saved;
        }

        private void GetSupplierAndPrice()
        {
            // BackOrder is set before the lookup; each failure below calls Reset, which drops it
            // again.
            State.BackOrder = true;
            GetSupplierAndBuyPriceParameters param = new GetSupplierAndBuyPriceParameters
            {
                Date = DateTime.Now,
                Depot = this.session.Depot,
                ItemNumber = State.ItemNo
            };
            // Offline sessions, failed or empty results, and a blank supplier or zero price all
            // end with the same warning and a cleared form.
            if (session.Online)
            {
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
                            "",
                            textManager.CannotFindSupplierInfo));
                        Reset();
                        return;
                    }
                }
                else
                {
                    RaiseShowMessage(new ShowMessageEventArgs(
                        ShowMessageEventArgsBase.MessageType.Warning,
                        "",
                        textManager.CannotFindSupplierInfo));
                    Reset();
                    return;
                }
            }
            else
            {
                RaiseShowMessage(new ShowMessageEventArgs(
                    ShowMessageEventArgsBase.MessageType.Warning,
                    "",
                    textManager.CannotFindSupplierInfo));
                Reset();
                return;
            }

            // Reached only when a supplier and a non-zero price were found.
            RaiseShowMessage(new ShowMessageEventArgs(
    ShowMessageEventArgsBase.MessageType.Warning,
    "",
    textManager.MarkAsBackOrder));

        }

        private bool ValidateRequest()
        {
            // Whitespace-only values count as missing.
            if (string.IsNullOrWhiteSpace(State.PartNumber)) { return false; }
            if (string.IsNullOrWhiteSpace(State.AfterMarketPartNumber)) { return false; }
            if (string.IsNullOrWhiteSpace(State.Supplier)) { return false; }
            if (string.IsNullOrWhiteSpace(State.Reason)) { return false; }
            if (string.IsNullOrWhiteSpace(State.Description)) { return false; }
            if (string.IsNullOrWhiteSpace(State.Price)) { return false; }
            if (string.IsNullOrWhiteSpace(State.Quantity)) { return false; }

            return true;
        }

        protected void RaiseShowAdvancedSearch(string itemNo)
        {
            if (ShowAdvancedSearchItem != null)
            {
                // Opens advanced search with the typed text and type NotServiceOrRepair.
                ShowAdvancedSearchItem(this, new ShowAdvancedStockItemSearchEventArgs()
                {
                    SearchText = itemNo,
                    Type = StockItemType.NotServiceOrRepair,
                    SearchFilter = 1
                });
            }
        }

        protected bool DoStockCheck()
        {
            bool doStockCheck = false;
            // Only stock items are checked, and only when online.
            if (session.Online && State.ItemType == ItemTypeItem)
            {
                doStockCheck = true;
                if (job.Status == WorksOrder.StatusEnum.NotStarted) //Ignore stock check when job is not started - the overrideshortage flag will be pass to server-side so stock is allocated after job is started on the server.
                {
                    doStockCheck = false;
                }
            }
            return doStockCheck;
        }

        private void RaiseOverride()
        {
            if (this.RequestOverride != null)
            {
                this.RequestOverride(this, new EventArgs());
            }
        }

        protected void RaiseShowMessage(ShowMessageEventArgs args)
        {
            if (ShowMessage != null)
            {
                ShowMessage(this, args);
            }
        }
    }
}

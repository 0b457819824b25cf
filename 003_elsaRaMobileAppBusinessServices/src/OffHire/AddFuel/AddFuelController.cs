/*
 * Drives a screen that lists the fuel component items of one contract item and lets the user
 * confirm, remove, stock-check and save them. The constructor seeds items from the caller or from
 * the server. Initialise then loads or creates an AddFuelFormState, and from that point the
 * methods work on State.FuelItems, not on the FuelItems property. Changes stay in memory until
 * SaveState writes them. Results reach the UI only through the events. State is null until
 * Initialise runs, so it must come before ConfirmToggle, CheckStock, saveFuelItems or RemoveItem.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;
using NLog;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.AddFuel
{
    public class AddFuelController : ViewModelBase, IMVVMController,IConfirmButtonController
    {
        // Events
        public event EventHandler FormStateChanged;
        public event EventHandler ReturnFuelItems;
        public event EventHandler ShowCannotRemove;
        public event EventHandler FuelItemsSaved;
        public event EventHandler ShowInsufficientStock;
        public event EventHandler ShowInsufficientStockCanOverride;
        public event EventHandler UnconfirmedItems;
        public event EventHandler ShowInvalidQty;
        public event EventHandler RemoveFuelTypeYesNo;


        /// <summary>
        /// Throws NullReferenceException when session is null. ItemNo, ContNo and CIRecID are set
        /// before GetDefaultFuelItems because it sends them to the server. A non-empty passed list
        /// is used as it is. Otherwise the list comes from the server, and it stays empty when
        /// offline or when the call fails.
        /// </summary>
        public AddFuelController(IAppServices session, string contNo, string itemDesc, string itemNo, FuelManagementEnums.ScreenFuelFrom screenFrom, string cIRecID, List<StockFuelComponentItems> existingFuelItems)
        {
            this.Session = session ?? throw new NullReferenceException("session");
            ContNo = contNo;
            ItemDesc = itemDesc;
            ItemNo = itemNo;
            ScreenFrom = screenFrom;
            CIRecID = cIRecID;

            if (existingFuelItems != null && existingFuelItems.Count > 0)
            {
                FuelItems = existingFuelItems;
            }
            else
            {
                GetDefaultFuelItems();
            }
        }

        public AddFuelFormState State { get; private set; }
        public IAppServices Session { get; set; }

        /// <summary>
        /// Restores a saved form when one exists; in that case its stored context overwrites the
        /// constructor values and its stored fuel items replace those passed in. Otherwise, or when
        /// loading throws, it builds the state from the constructor values and saves it at once.
        /// </summary>
        public void Initialise()
        {
            try
            {
                State = Session.DBApp.LoadSingle<AddFuelFormState>();
                State.FuelItems = Session.DBApp.LoadAll<StockFuelComponentItems>();
                // An empty item number together with no stored fuel items is treated as no saved
                // form. Example: a fresh database gives no ItemNo and 0 items, so the new context
                // is written.
                if (string.IsNullOrEmpty(State.ItemNo) && State.FuelItems.Count == 0)
                {
                    State.ContNo = ContNo;
                    State.ItemNo = ItemNo;
                    State.ItemDesc = ItemDesc;
                    State.FuelItems = FuelItems;
                    State.ScreenFrom = ScreenFrom;
                    State.CIRecID = CIRecID;
                    SaveState();
                }
                else
                {
                    ContNo = State.ContNo;
                    ItemNo = State.ItemNo;
                    ItemDesc = State.ItemDesc;
                    ScreenFrom = State.ScreenFrom;
                    CIRecID = State.CIRecID;
                }
            }
            catch
            {
                // Any failure while loading falls back to a fresh state built from the constructor
                // values.
                State = new AddFuelFormState();
                State.ContNo = ContNo;
                State.ItemNo = ItemNo;
                State.ItemDesc = ItemDesc;
                State.FuelItems = FuelItems;
                State.ScreenFrom = ScreenFrom;
                State.CIRecID = CIRecID;
                SaveState();
            }
        }

        /// <summary>
        /// The form row and its fuel item rows are written in two calls, because FuelItems is
        /// ignored by the form's table mapping.
        /// </summary>
        public void SaveState()
        {
            Session.DBApp.FlushSingle(State);
            Session.DBApp.Flush(State.FuelItems);
        }

        /// <summary>
        /// Replaces the state in memory only, with an empty FuelItems list; nothing is stored until
        /// SaveState runs.
        /// </summary>
        public void Reset()
        {
            State = new AddFuelFormState();

            RaiseStateChanged();
        }


        // Properties
        public string ContNo { get; set; }
        public string ItemDesc { get; set; }
        public string ItemNo { get; set; }
        public FuelManagementEnums.ScreenFuelFrom ScreenFrom { get; set; }
        public string CIRecID { get; set; }
        /// <summary>
        /// Holds the row index last passed to the insufficient-stock-override and remove prompts,
        /// so it can be read after those events fire.
        /// </summary>
        public int itemPosition { get; set; }
        public List<StockFuelComponentItems> FuelItems { get; set; } = new List<StockFuelComponentItems>();

        // Methods
        public void RaiseStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Works only when online. It sends item, depot, language, contract and record id as a
        /// GetFuelManagementRecord transaction and replaces FuelItems with the JSON list in
        /// DataString. A null result, a failed result or blank data leaves the current list
        /// unchanged.
        /// </summary>
        public void GetDefaultFuelItems()
        {
            if (Session.Online)
            {
                List<StockFuelComponentItems> fuelItems = new List<StockFuelComponentItems>();
                FuelManagementParameters newFuelRecord = new FuelManagementParameters
                {
                    ItemNo = this.ItemNo,
                    Depot = Session.Depot,
                    LangID = this.Session.Userlicence.LanguageId,
                    ContNo = this.ContNo,
                    CIRecID = this.CIRecID
                };
                JSONResult fuelRecord = Session.ExecuteTransaction(TransactionType.GetFuelManagementRecord, newFuelRecord);
                if (fuelRecord != null && fuelRecord.Success)
                {
                    if (!string.IsNullOrWhiteSpace(fuelRecord.DataString))
                    {
                        fuelItems = JsonConvert.DeserializeObject<List<StockFuelComponentItems>>(fuelRecord.DataString);
                        FuelItems = fuelItems;
                    }
                }
            }
        }

        /// <summary>
        /// Flips the confirmed flag on the state row at position. An index outside State.FuelItems
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void ConfirmToggle(int position)
        {
            State.FuelItems[position].Confirmed = !State.FuelItems[position].Confirmed;
            RaiseStateChanged();
        }

        /// <summary>
        /// At least one item must be confirmed. From the AddFuelCharge screen the charges are
        /// posted; from any other screen ReturnFuelItems is raised instead. With no confirmed item,
        /// UnconfirmedItems is raised and nothing is saved or returned.
        /// </summary>
        public void saveFuelItems()
        {
            bool isConfirmed = false;
            foreach (StockFuelComponentItems fuelItem in State.FuelItems)
            {
                if (fuelItem.Confirmed)
                {
                    isConfirmed = true;
                    break;
                }
            }
            if (isConfirmed)
            {
                if (this.ScreenFrom == FuelManagementEnums.ScreenFuelFrom.AddFuelCharge)
                {
                    this.SaveFuelManagementCharges();
                }
                else
                {
                    this.RaiseReturnFuelItems();
                }
            }
            else
            {
                this.RaiseUnconfirmedItemsMessage();
            }
        }

        /// <summary>
        /// Reads State.FuelItems, so confirmations, removals and edits made in the state apply.
        /// </summary>
        protected void SaveFuelManagementCharges()
        {
            foreach (StockFuelComponentItems fuelItem in State.FuelItems)
            {
                if (fuelItem.Confirmed)
                {
                    // Sends only items with a non-negative quantity that ConfirmedInCorp does not
                    // already mark, one SaveFuelManagementCharges transaction each.
                    if (fuelItem.Qty >= 0 && !fuelItem.ConfirmedInCorp)
                    {
                        SaveFuelManagementChargesParameters newFuelCharge = new SaveFuelManagementChargesParameters();

                        newFuelCharge.FuelItemNo = fuelItem.FuelItemNo;
                        newFuelCharge.FuelItemGrpCode = fuelItem.FuelItemGrpCode;
                        newFuelCharge.FuelItemDescription = fuelItem.FuelItemDescription;
                        newFuelCharge.LinkedGroupCode = fuelItem.LinkedGroupCode;
                        newFuelCharge.Confirmed = fuelItem.Confirmed;
                        newFuelCharge.DefaultItem = fuelItem.DefaultItem;
                        newFuelCharge.Qty = fuelItem.Qty;
                        newFuelCharge.CIRecId = this.CIRecID;
                        newFuelCharge.OHInfoMobileRecId = string.Empty;
                        newFuelCharge.ContNo = this.ContNo;
                        newFuelCharge.Depot = this.Session.Depot;
                        newFuelCharge.UserName = this.Session.UsernameForLogon;

                        this.Session.SaveTransaction(TransactionType.SaveFuelManagementCharges, newFuelCharge);
                    }
                }
            }
            // FuelItemsSaved is raised even when no item qualified for sending.
            RaiseFuelItemsSaved();
        }

        /// <summary>
        /// A negative quantity fails at once, and zero skips the lookup and counts as Valid. A
        /// positive quantity is checked over the period from now to one year ahead: Available gives
        /// Valid, OverBookedWithinPeriod gives the overridable result, and any other answer gives
        /// InsufficientStock.
        /// </summary>
        public ItemValidation CheckStock(int position)
        {
            if (State.FuelItems[position].Qty < 0)
                return ItemValidation.NegativeValue;
            if (State.FuelItems[position].Qty > 0)
            {
                var checkStockController = new CheckStockHelper(this.Session);
                switch (checkStockController.CheckAvailability(State.FuelItems[position].FuelItemNo, (double)State.FuelItems[position].Qty, DateTime.Now, DateTime.Now.AddYears(1), Support.GetDummyRecId(this.Session.AppSettings.ProductType), 0, 0))
                {
                    case StockItemEnums.ItemAvailability.Available:
                        break;
                    case StockItemEnums.ItemAvailability.OverBookedWithinPeriod:
                        return ItemValidation.InsufficientStockCanOverride;
                    default:
                        return ItemValidation.InsufficientStock;
                }
            }
            return ItemValidation.Valid;
        }

        public enum ItemValidation
        {
            Valid,
            QuantityTooHigh,
            ZeroQuantity,
            InsufficientStock,
            InsufficientStockCanOverride,
            NegativeValue,
        }

        public void RaiseReturnFuelItems()
        {
            ReturnFuelItems?.Invoke(this, new EventArgs());
        }

        public void RaiseFuelItemsSaved()
        {
            FuelItemsSaved?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Removes the first entry equal to the given item from State.FuelItems and raises
        /// FormStateChanged; stored rows change only on SaveState.
        /// </summary>
        public void RemoveItem(StockFuelComponentItems fuelItemToRemove)
        {
            State.FuelItems.Remove(fuelItemToRemove);
            RaiseStateChanged();
        }

        public void ShowCannotRemoveMessage()
        {
            this.RaiseCannotReturnMessage();
        }

        public void RaiseCannotReturnMessage()
        {
            ShowCannotRemove?.Invoke(this, new EventArgs());
        }
        public void RaiseShowInsufficientStock()
        {
            ShowInsufficientStock?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// itemPosition is set before the event fires, so handlers read the right row.
        /// </summary>
        public void RaiseShowInsufficientStockCanOverride(int position)
        {
            this.itemPosition = position;
            ShowInsufficientStockCanOverride?.Invoke(this, new EventArgs());
        }

        public void RaiseUnconfirmedItemsMessage()
        {
            UnconfirmedItems?.Invoke(this, new EventArgs());
        }

        public void RaiseShowInvalidQtyMessage()
        {
            ShowInvalidQty?.Invoke(this, new EventArgs());
        }

        public void RaiseRemoveFuelTypeYesNo(int position)
        {
            // Same ordering as above: the row index is stored before the yes/no event fires.
            this.itemPosition = position;
            RemoveFuelTypeYesNo?.Invoke(this, new EventArgs());
        }
    }
}

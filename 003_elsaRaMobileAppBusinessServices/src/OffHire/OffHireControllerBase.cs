/*
 * Records contract items coming back off hire. It lowers the contract item's on-site quantity and
 * sets its status, then queues an OffHire transaction through the session. Damage-admin charges or
 * damage-image actions follow, and then fuel-management charges. SaveOffHire is the entry point:
 * it calls SaveContItem and then CompleteTransaction, which builds the transaction with
 * CreateTransaction and chooses a damage path from system options. Subclasses supply GetFromOHNC
 * and GetBay, which feed both the save condition and the transaction parameters. OffhireActionId
 * is state shared across calls: the first damage image creates one action record, and later images
 * on the same instance reuse its id.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.AppBusinessServices.Utils;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.OffHire
{
    public abstract class OffHireControllerBase : OffHireBase
    {
        protected OffHireItemHelper offHireItemHelper;

        protected IOffHireTextManager textManager;
        protected IImageLoader imageLoader;
        protected IContractHelper contractHelper;
        protected ITransactionExecutor transactionExecutor;
        /// <summary>
        /// Used only in CreateTransaction, to work out the ToBeServiced parameter.
        /// </summary>
        private readonly IServiceDueHelper serviceDueHelper;

        public IAppServices Session { get; set; }
        /// <summary>
        /// Null until CreateDamageImagesTransaction first runs. After that it stays set, so every
        /// damage-image transaction from this instance carries the same action record id.
        /// </summary>
        protected string OffhireActionId { get; set; }
        /// <summary>
        /// Maps each result of CheckForWarnings to the confirmation text shown for it. It is built
        /// once from textManager in the constructor.
        /// </summary>
        public Dictionary<OffHireWarningMessageEnum, string> WarningMessageDictionary { get; set; }

        protected IContractHelperOffHire contractHelperOffHire;


        /// <summary>
        /// Dependencies taken from the parameters object throw NullReferenceException with the
        /// field name when missing, and the direct arguments throw ArgumentNullException.
        /// textManager must be assigned before the dictionary below is built, because building it
        /// calls textManager.
        /// </summary>
        protected OffHireControllerBase(IAppServices session, IImageLoader imageLoader, OffHireControllerParameters offHireControllerParameters)
        {
            offHireItemHelper = offHireControllerParameters.OffHireItemHelper ?? throw new NullReferenceException(nameof(offHireItemHelper));

            textManager = offHireControllerParameters.TextManager ?? throw new NullReferenceException(nameof(textManager));

            Session = session ?? throw new ArgumentNullException(nameof(session));

            this.imageLoader = imageLoader ?? throw new ArgumentNullException(nameof(imageLoader));
            contractHelper = offHireControllerParameters.ContractHelper ?? throw new NullReferenceException(nameof(contractHelper));
            transactionExecutor = offHireControllerParameters.TransactionExecutor ?? throw new NullReferenceException(nameof(transactionExecutor));

            serviceDueHelper = offHireControllerParameters.ServiceDueHelper ?? throw new NullReferenceException(nameof(serviceDueHelper));

            contractHelperOffHire = offHireControllerParameters.ContractHelperOffHire ?? throw new NullReferenceException(nameof(contractHelperOffHire));

            // All four enum values get an entry, so looking up the result of CheckForWarnings
            // finds a text unless the public setter replaces the dictionary.
            WarningMessageDictionary = new Dictionary<OffHireWarningMessageEnum, string> {
                {
                  OffHireWarningMessageEnum.MeterReadingNotChanged, textManager.MeterReadingNotChangedOverallConfirmation()
                },
                {
                  OffHireWarningMessageEnum.NoWarning, textManager.AreYouSure()
                },
                {
                  OffHireWarningMessageEnum.FuelAmountNotConfirmed, textManager.FuelNotConfirmedOverallConfirmation()
                },
                {
                  OffHireWarningMessageEnum.MeterReadingNotChangeFuelAmountNotConfirmed, textManager.MeterReadingNotChangedFuelNotConfOverallConfirmation()
                },
              };
        }

        #region properties
        /// <summary>
        /// When true, SaveOffHire saves even with nothing returned, and the value is also sent as
        /// the FromOHNC parameter.
        /// </summary>
        protected abstract bool GetFromOHNC();
        protected abstract string GetBay();

        #endregion

        #region public methods

        /// <summary>
        /// Saves in three cases: something was returned; the sold-not-returned option is on and the
        /// item has zero returned but a positive QuantitySold with SalesItemsSold set; or
        /// GetFromOHNC is true. Otherwise nothing is written. Example: OK 0, damaged 0, lost 0,
        /// QuantitySold 2, SalesItemsSold true, option on, so the save goes ahead and 0 is
        /// subtracted from the on-site quantity.
        /// </summary>
        protected void SaveOffHire(ContractItem contItem, OffHireItem item, double quantityOk, double quantityDamaged,
            double quantityLost, OffHireEnums.Source source, DateTime? offHireDate, string mobileRecId = "", string workshopJobItemRecid = "")
        {
            if (item.Quantity > 0 || (Session.SystemOptions.OHSaleItemsAsSoldNotReturned && item.Quantity == 0 && item.QuantitySold > 0 && item.SalesItemsSold) || GetFromOHNC())
            {
                // The condition tests item.Quantity, but the amount subtracted is the sum of the
                // three quantity arguments. The contract item is saved before the transaction is
                // queued.
                SaveContItem(contItem, quantityOk + quantityLost + quantityDamaged);
                CompleteTransaction(contItem.InspRECID, contItem.ContNo, contItem.ItemNo, contItem.Description, quantityDamaged,
                    quantityLost, quantityOk, source, item, offHireDate, mobileRecId, beyondRepair: item.BeyondRepair, workshopJobItemRecid: workshopJobItemRecid);
            }
        }

        /// <summary>
        /// Queues a supplier-recall book-in transaction whose only parameter is the JSON of the
        /// book-in parameters built from the item number and session.
        /// </summary>
        protected void SaveSupplierRecallBookIn(OffHireItem item)
        {
            var strParam = JsonConvert.SerializeObject(
                    ItemHelperCorporate.BuildBookinParameters(item.ItemNo, Session));

            var t = new Transaction(TransactionType.NonSerialisedBookInTransactionNeworkSupplierRecal);
            t.Parameters.Add(ParameterType.SupplierRecallStockNoteParameters, strParam);

            Session.SaveTransaction(t);
        }
        #endregion

        #region events

        public event EventHandler<PlaySoundEventArgs> PlaySound;
        public event EventHandler<OffHireItem> MeteredItemFound;
        public event EventHandler<OffHireItem> MeteredFuelItemFound;
        public event EventHandler<OffHireItem> FuelItemFound;

        #endregion

        #region protected methods

        #region CompleteTransaction

        /// <summary>
        /// Two fresh dummy ids are generated. key becomes the OffHire transaction's
        /// OHInfoMobileRecid, and the damage charges and fuel charges saved after it use the same
        /// value. damageAdminSplitId is sent as SplitID on both the transaction and the damage
        /// charges.
        /// </summary>
        protected void CompleteTransaction(string cirecid, string contNo, string itemNo, string itemDesc, double qtydam, double qtylost,
             double qtyok, OffHireEnums.Source source, OffHireItem item, DateTime? offHireDate, string mobileRecId = "",
             string exchangeItemRecId = null, bool pending = false, string jrnItemRecid = "", bool unChecked = false, bool beyondRepair = false, string oIRecID = "", string workshopJobItemRecid = "")
        {
            var key = Support.GetDummyRecId(Session.AppSettings.ProductType);
            var damageAdminSplitId = Support.GetDummyRecId(Session.AppSettings.ProductType);

            // IsUnused is read by reflection because OffHireItem does not declare it. Only a
            // subclass with a bool property of that name contributes; any other case sends 0.
            int isUnused = 0;
            var prop = item.GetType().GetProperty("IsUnused");
            if (prop != null && prop.PropertyType == typeof(bool))
            {
                isUnused = (bool)prop.GetValue(item) ? 1 : 0;
            }

            var t = CreateTransaction(cirecid, contNo, itemNo, itemDesc, item.Key, qtydam, qtylost, qtyok,
                item.Meter,
                item.DaysUnavail, source, key, offHireDate, mobileRecId, exchangeItemRecId, pending, jrnItemRecid, unChecked, item.Notes,
                    damageAdminSplitId, beyondRepair, oIRecID, item.SalesItemsSold, isUnused: isUnused);

            Session.SaveTransaction(t);

            // The two damage paths never both run. Damage admin submits the serialized charges;
            // otherwise the loose damage images are sent as contract action transactions.
            if (Session.SystemOptions.DamageAdmin || Session.MobileSystemOptions.OverrideDamageAdmin)
            {
                SaveDamageAdminDamages(item, key, damageAdminSplitId, cirecid, workshopJobItemRecid);
            }
            else
            {
                CompleteDamageImages(item.Key, contNo, itemNo, itemDesc, cirecid);
            }

            // Fuel charges reuse key as their OHInfoMobileRecId, which ties them to the OffHire
            // transaction saved above.
            if (Session.SystemOptions.UseFuelManagement)
            {
                SaveFuelManagementCharges(item, key, cirecid, mobileRecId, source);
            }
        }

        /// <summary>
        /// Builds the OffHire transaction without saving it, so the caller must save it.
        /// </summary>
        protected Transaction CreateTransaction(string cirecid, string contNo, string itemNo, string itemDesc, string key, double qtydam,
            double qtylost, double qtyok, double meter, double daysUnvail, OffHireEnums.Source source, string ohinfomobileRecid,
            DateTime? offHireDate, string mobileRecId = "", string exchangeItemRecId = null, bool pending = false, string jrnItemRecid = "",
            bool unChecked = false, string notes = "", string splitID = "", bool beyondRepair = false, string oIRecID = "", bool salesItemsSold = false, bool additionalCharge = false, string firstCIRecID = "", int isUnused = 0)
        {
            // Only office sessions check servicing, and the && means the helper is not called
            // otherwise. The result is true when any service due for this item number falls before
            // now.
            var IsToBeServiced = Session.IsOffice && serviceDueHelper.GetItemServicesDue(itemNo, contNo).Any(a => a.ItemNo == itemNo && a.ServiceDue < DateTime.Now);

            // The meter is sent as a whole number, with halves rounded away from zero: 12.5
            // becomes 13 and 12.4 becomes 12.
            var roundedMeter = (int)Math.Round(meter, MidpointRounding.AwayFromZero);

            var t = new Transaction(TransactionType.OffHire);

            t.Parameters.Add(ParameterType.ContractNumber, contNo);
            t.Parameters.Add(ParameterType.ItemCode, itemNo);
            t.Parameters.Add(ParameterType.RecordID, cirecid);
            t.Parameters.Add(ParameterType.Username, Session.Userlicence.Username);
            t.Parameters.Add(ParameterType.DeviceID, Session.Userlicence.DeviceId);
            t.Parameters.Add(ParameterType.QtyDamaged, qtydam);
            t.Parameters.Add(ParameterType.QtyLost, qtylost);
            t.Parameters.Add(ParameterType.QtyOK, qtyok);
            t.Parameters.Add(ParameterType.Meter, roundedMeter);
            t.Parameters.Add(ParameterType.DaysUnavail, daysUnvail);
            t.Parameters.Add(ParameterType.FromOHNC, GetFromOHNC());
            t.Parameters.Add(ParameterType.Depot, Session.Depot);
            t.Parameters.Add(ParameterType.Bay, GetBay());
            t.Parameters.Add(ParameterType.ToBeServiced, IsToBeServiced);
            t.Parameters.Add(ParameterType.Source, source);
            t.Parameters.Add(ParameterType.Pending, pending);
            t.Parameters.Add(ParameterType.JIRecid, jrnItemRecid);
            t.Parameters.Add(ParameterType.Unchecked, unChecked);
            t.Parameters.Add(ParameterType.OHInfoMobileRecid, ohinfomobileRecid);
            t.Parameters.Add(ParameterType.GoodsInCheckingEnabled, Session.MobileSystemOptions.GoodsInOHRSupport);
            t.Parameters.Add(ParameterType.SplitID, splitID);
            t.Parameters.Add(ParameterType.Notes, notes);
            t.Parameters.Add(ParameterType.OffHireItemsCustomField, Session.MobileSystemOptions.OffHireItemsCustomField);
            t.Parameters.Add(ParameterType.OffHireDate, offHireDate);
            // Carries the damaged quantity rather than a flag: 3 damaged with beyondRepair set
            // sends 3, and anything else sends 0.
            t.Parameters.Add(ParameterType.BeyondRepair, beyondRepair ? qtydam : 0);
            t.Parameters.Add(ParameterType.StageOffHires, Session.MobileSystemOptions.GoodsInStageAfterJourney);
            t.Parameters.Add(ParameterType.OIRecId, oIRecID);
            // Branch and Depot both receive Session.Depot.
            t.Parameters.Add(ParameterType.Branch, Session.Depot);
            t.Parameters.Add(ParameterType.SalesItemsSold, salesItemsSold);
            t.Parameters.Add(ParameterType.AdditionalCharge, additionalCharge);
            t.Parameters.Add(ParameterType.FirstCIRecId, firstCIRecID);
            t.Parameters.Add(ParameterType.IsUnused, isUnused);

            // A culture-formatted GoodsInDate is sent only when a server culture is set, differs
            // from the device culture, and a date is given. It uses the server's short date
            // pattern, so en-US gives M/d/yyyy. An unknown culture name throws from GetCultureInfo
            // and is caught, which sends an empty string.
            if (Session.ServerCulture != CultureInfo.CurrentCulture.Name && offHireDate.HasValue && Session.ServerCulture != string.Empty)
            {
                var goodsInDate = offHireDate.Value;
                try
                {
                    var DateTimeSessionCulture = CultureInfo.GetCultureInfo(Session.ServerCulture);
                    var sessionGoodsInDate = goodsInDate.ToString(DateTimeSessionCulture.DateTimeFormat.ShortDatePattern);
                    t.Parameters.Add(ParameterType.GoodsInDate, sessionGoodsInDate);
                }
                catch
                {
                    t.Parameters.Add(ParameterType.GoodsInDate, string.Empty);
                }
            }
            else
            {
                t.Parameters.Add(ParameterType.GoodsInDate, string.Empty);
            }

            // Without email reports, neither OffHiresToEmail nor MobileRecID is added.
            if (Session.MobileSystemOptions.EmailReports)
            {
                t.Parameters.Add(ParameterType.OffHiresToEmail, true);
                t.Parameters.Add(ParameterType.MobileRecID, mobileRecId);
            }
            // The exchange id is added only when it has visible text.
            if (!string.IsNullOrWhiteSpace(exchangeItemRecId))
            {
                t.Parameters.Add(ParameterType.ExchangeItemRecid, exchangeItemRecId);
            }

            // Damage rows are matched by item key. The first row's image becomes the transaction
            // binary, and all descriptions are joined with new lines, so "Dent" and "Scratch" give
            // "Dent", a new line, then "Scratch". An empty description adds nothing, and no
            // separator goes before the first non-empty one.
            var damages = Session.DBApp.GetTable<OffhireItemDamage>().Where(x => x.ItemKey == key);

            var damageDescription = string.Empty;
            if (damages.Any())
            {
                var firstImage = true;
                foreach (OffhireItemDamage damage in damages)
                {
                    if (firstImage)
                    {
                        // Only the first row's file is tried. firstImage is cleared even when
                        // loading returns null, so later rows never supply the binary.
                        var binary = imageLoader.LoadImage(damage.Filename, false);
                        if (binary != null)
                        {
                            t.Binary = binary;
                        }
                        firstImage = false;
                    }

                    if (!string.IsNullOrEmpty(damageDescription))
                    {
                        damageDescription += Environment.NewLine;
                    }
                    damageDescription += damage.Description;
                }

                t.Parameters.Add(ParameterType.DamageDescription, damageDescription);
            }
            else
            {
                t.Parameters.Add(ParameterType.DamageDescription, string.Empty);
            }

            return t;
        }
        /// <summary>
        /// Each image becomes an OffhireContract update transaction with status
        /// IncompleteDamageImage, whose RecordID is the shared action id. The first call on an
        /// instance also saves that action record through CreateDamageImageAction.
        /// </summary>
        protected Transaction CreateDamageImagesTransaction(string key, string contNo, string itemNo, string itemDesc, string itemRecId, byte[] imageBinary, OffhireItemDamage damage)
        {
            if (OffhireActionId == null)
            {
                OffhireActionId = Support.GetDummyRecId(Session.AppSettings.ProductType);
                CreateDamageImageAction(contNo, itemNo, OffhireActionId);
            }

            var mobileRecID = OffhireActionId;
            // The format arguments are the damage description, the item description and the item
            // number, in that order.
            var actionDesc = string.Format(textManager.DamageImageActionDesc(), damage.Description, itemDesc, itemNo);

            var t = new Transaction(TransactionType.OffhireContract)
            {
                Binary = imageBinary,
                Parameters = {
                    { ParameterType.ActionType, ContractActionsActionType.Update },
                    { ParameterType.ActionContractNumber, contNo },
                    { ParameterType.Description, actionDesc },
                    { ParameterType.RecordID, mobileRecID },
                    { ParameterType.OffhireActionStatusType, OffhireActionStatusType.IncompleteDamageImage },
                    { ParameterType.ItemRecordID, itemRecId},
                    { ParameterType.ActionStatusType, 1 }
                }
            };

            return t;
        }

        /// <summary>
        /// Stops at the first item whose validation gives a non-empty error and returns it. It
        /// returns an empty string when all items pass or the list is empty.
        /// </summary>
        protected string ValidateItems(IEnumerable<OffHireItem> items)
        {
            foreach (var item in items)
            {
                var error = offHireItemHelper.Validate(item, Session);
                if (!string.IsNullOrEmpty(error))
                {
                    return error;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Status changes only when the on-site quantity lands exactly on zero. Example: 5 on site,
        /// 5 returned gives 0, so the status becomes Courier or ReturnedCompleted by option. 3
        /// returned leaves 2 and the status unchanged.
        /// </summary>
        protected void SaveContItem(ContractItem contItem, double quantity)
        {
            contItem.QtyOnSite -= quantity;
            if (contItem.QtyOnSite.Equals(0))
            {
                if (Session.SystemOptions.OffHireToOHNC)
                {
                    contItem.Status = ContractItem.StatusEnum.Courier;
                }
                else
                {
                    contItem.Status = ContractItem.StatusEnum.ReturnedCompleted;
                }
            }
            Session.DBData.Save(contItem);
        }

        /// <summary>
        /// Runs only when serialized charges exist and the transaction's damaged quantity is
        /// positive. Each charge is stamped with the shared ids and queued. Its photo files are
        /// deleted unless PreserveImages is set, and its photo records are always deleted.
        /// </summary>
        protected void SaveDamageAdminDamages(OffHireItem offHireItem, string ohinfoMobileRecid, string splitID, string ciRecid, string workshopJobItemRecid = "")
        {
            if (offHireItem?.SerializedDamageAdminDamages != null && offHireItem.TransactionQuantityDamaged > 0)
            {
                var damageCharges = JsonConvert.DeserializeObject<List<InsertDamageChargesParameters>>(offHireItem.SerializedDamageAdminDamages);
                foreach (InsertDamageChargesParameters damageCharge in damageCharges)
                {
                    damageCharge.OHInfoMobileRecid = ohinfoMobileRecid;
                    damageCharge.SplitID = splitID;
                    damageCharge.CIRecId = ciRecid;
                    // A null workshop job item id is sent as an empty string.
                    damageCharge.JIRecId = workshopJobItemRecid ?? string.Empty;
                    Session.SaveTransaction(TransactionType.DamageAdminSubmitCharges, damageCharge);

                    var photos = Photo.GetPhotos(Session.DBData, damageCharge.Key);

                    foreach (Photo p in photos)
                    {
                        if (!Session.MobileSystemOptions.PreserveImages)
                        {
                            imageLoader.DeleteImage(p.FileName);
                        }
                    }

                    Photo.DeletePhotos(Session.DBData, damageCharge.Key);
                }
            }
        }

        /// <summary>
        /// ToList fixes the rows before any deletion. Rows with no filename are deleted at once and
        /// skipped. The others are loaded, deleting the file unless images are preserved, and
        /// queued when the load returns data. All fetched rows are then removed through
        /// DeleteCollection.
        /// </summary>
        protected void CompleteDamageImages(string key, string contNo, string itemNo, string itemDesc, string itemRecId)
        {
            var damageImages = Session.DBApp.GetTable<OffhireItemDamage>().Where(x => x.ItemKey == key).ToList();
            foreach (var damage in damageImages)
            {
                if (string.IsNullOrWhiteSpace(damage.Filename))
                {
                    Session.DBApp.Delete(damage);
                    continue;
                }

                var binary = imageLoader.LoadImage(damage.Filename, !Session.MobileSystemOptions.PreserveImages);
                if (binary != null)
                {
                    var t = CreateDamageImagesTransaction(key, contNo, itemNo, itemDesc, itemRecId, binary, damage);
                    Session.SaveTransaction(t);
                }
            }
            Session.DBApp.DeleteCollection(damageImages);
        }

        /// <summary>
        /// Saves an off-hire contract action with an empty signature image. Its id is mobileRecId,
        /// so the damage-image transactions point at this record.
        /// </summary>
        private void CreateDamageImageAction(string contNo, string itemNo, string mobileRecId)
        {

            var t = new SignatureActionHelper.ContractSignatureDetails(new byte[0], contNo,
                      SignatureActionHelper.ContractSignatureDetails.ContractActionType.OffhireContract,
                      string.Empty, string.Empty, DateTime.Now, DateTime.Now, null, false, "", "", false, mobileRecId);

            var signatureActionHelper = new SignatureActionHelper(Session);

            signatureActionHelper.SaveSignatureMobileAction(t);
        }


        #endregion
        #region raise events

        /// <summary>
        /// With no subscribers, the null-conditional call does nothing.
        /// </summary>
        protected void RaisePlaySound(SoundType soundType)
        {
            PlaySound?.Invoke(this, new PlaySoundEventArgs(soundType));
        }

        protected void RaiseMeteredFuelItemFound(OffHireItem item)
        {
            MeteredFuelItemFound?.Invoke(this, item);
        }

        protected void RaiseMeteredItemFound(OffHireItem item)
        {
            MeteredItemFound?.Invoke(this, item);
        }

        protected void RaiseFuelItemFound(OffHireItem item)
        {
            FuelItemFound?.Invoke(this, item);
        }

        #endregion

        #endregion
        /// <summary>
        /// Checked in priority order: the combined warning, then meter-only, then fuel-only, then
        /// NoWarning. A meter counts as unchanged when a metered item's Meter equals
        /// InitialMeterReading exactly. Fuel counts as unconfirmed only in a corporate session with
        /// fuel management on. Example: one unchanged metered item plus one unconfirmed fuel item
        /// gives the combined value. An empty list gives NoWarning.
        /// </summary>
        public OffHireWarningMessageEnum CheckForWarnings(IEnumerable<OffHireItem> items)
        {
            if (items.Any(a => a.AnyFuelItemsConfirmed == false && a.FuelManagedItem && Session.IsCorporate && Session.SystemOptions.UseFuelManagement))
            {
                if (items.Any(a => a.Metered && a.Meter == a.InitialMeterReading))
                {
                    return OffHireWarningMessageEnum.MeterReadingNotChangeFuelAmountNotConfirmed;
                }
            }

            if (items.Any(a => a.Metered && a.Meter == a.InitialMeterReading))
            {
                return OffHireWarningMessageEnum.MeterReadingNotChanged;
            }

            if (items.Any(a => a.AnyFuelItemsConfirmed == false && a.FuelManagedItem && Session.IsCorporate && Session.SystemOptions.UseFuelManagement))
            {
                return OffHireWarningMessageEnum.FuelAmountNotConfirmed;
            }

            return OffHireWarningMessageEnum.NoWarning;
        }


        /// <summary>
        /// Each component that is confirmed, has a quantity of zero or more and is not already
        /// confirmed in corporate becomes an EditFMItem transaction, so a quantity of 0 is still
        /// sent. Components failing the test are skipped.
        /// </summary>
        protected void SaveFuelManagementCharges(OffHireItem offHireItem, string ohinfoMobileRecid, string ciRecid, string mobileRecID, OffHireEnums.Source source)
        {
            if (!string.IsNullOrEmpty(offHireItem?.SerializedFuelItems))
            {
                var fuelComponentsJSON = JsonConvert.DeserializeObject<List<StockFuelComponentItems>>(offHireItem.SerializedFuelItems);
                foreach (StockFuelComponentItems fuelComponent in fuelComponentsJSON)
                {
                    if (fuelComponent.Confirmed && fuelComponent.Qty >= 0 && fuelComponent.ConfirmedInCorp == false)
                    {
                        SaveFuelManagementChargesParameters fuelParam = new SaveFuelManagementChargesParameters
                        {
                            FuelItemNo = fuelComponent.FuelItemNo,
                            FuelItemGrpCode = fuelComponent.FuelItemGrpCode,
                            FuelItemDescription = fuelComponent.FuelItemDescription,
                            LinkedGroupCode = fuelComponent.LinkedGroupCode,
                            Confirmed = fuelComponent.Confirmed,
                            DefaultItem = fuelComponent.DefaultItem,
                            Qty = fuelComponent.Qty,
                            CIRecId = ciRecid,
                            OHInfoMobileRecId = ohinfoMobileRecid,
                            ContNo = offHireItem.Contract,
                            Depot = Session.Depot,
                            UserName = Session.UsernameForLogon,
                            Source = (decimal)source,
                            GoodsInOHRSupport = Session.MobileSystemOptions.GoodsInOHRSupport
                        };
                        if (Session.MobileSystemOptions.EmailReports)
                        {
                            fuelParam.EmailReport = true;
                            fuelParam.MobileRecID = mobileRecID;
                        }

                        Session.SaveTransaction(TransactionType.EditFMItem, fuelParam);
                    }
                }
            }
        }

        /// <summary>
        /// Each value has a matching text in WarningMessageDictionary.
        /// </summary>
        public enum OffHireWarningMessageEnum
        {
            MeterReadingNotChanged,
            NoWarning,
            FuelAmountNotConfirmed,
            MeterReadingNotChangeFuelAmountNotConfirmed
        }

    }
}

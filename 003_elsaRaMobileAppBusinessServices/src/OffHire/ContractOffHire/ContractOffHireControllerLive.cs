/*
 * Off-hires contract items one at a time, as each is confirmed, and keeps the on-device item list
 * in step with the server through a background refresh. LiveOffhire finds the local ContractItem
 * for an off-hire item and saves the off-hire. Online, that means a server write transaction;
 * offline, it goes through SaveOffHire. The item's working quantities are then cleared, and any
 * supplier recalls are raised. Once StartRefreshThread is called, RefreshWorker repeatedly
 * re-reads the contract's items, recomputes each device item's quantity on site and drops items
 * the server no longer returns, until StopRefreshThread or Reset stops it. Item state is shared
 * between the UI path and the refresh thread through State calls that take refreshItemLock.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire
{
    using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
    using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
    using elsaRa.Mobile.AppBusinessServices.OffHire.GroupedNonUnique;
    using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
    using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
    using static elsaRa.Mobile.CommonData.Enums.SupplierRecallEnums;
    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
    using elsaRa.Mobile.CommonData.Utilities;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Data;
    public class ContractOffHireControllerLive : ContractOffHireControllerBase
    {
        /// <summary>
        /// Stays null until StartRefreshThread runs, which is why StopRefreshThread uses a
        /// null-conditional call.
        /// </summary>
        private StoppableThread refreshThread;
        /// <summary>
        /// Pause in milliseconds between refresh passes, passed straight to Thread.Sleep.
        /// </summary>
        private readonly int refreshRate;
        private readonly bool liveOffHire;

        public override bool LiveOffHire => liveOffHire;

        public override Action<ContractOffHireItem> RaiseItemOffHired => RaiseLiveOffHireItem;

        public ContractOffHireControllerLive(IAppServices session, OffhireTypeEnum documentType, IImageLoader imageLoader, bool projectSearch, string bay,
                                             Action<List<ContractOffHireItem>> askGroupNonUniqueItemsInOffHire,
                                             OffHireControllerParameters offHireControllerParameters,
                                             List<string> childContracts = null)
            : base(session, documentType, imageLoader, projectSearch, bay, askGroupNonUniqueItemsInOffHire, offHireControllerParameters, childContracts)
        {
            // A zero or negative configured rate falls back to 2000 ms; for example, a rate of
            // 5000 is kept as 5000, and 0 becomes 2000.
            refreshRate = Session.MobileSystemOptions.LiveOffHireRefreshRate > 0
                              ? Session.MobileSystemOptions.LiveOffHireRefreshRate
                              : 2000;
            // Live mode holds only when LiveOffHire is on and OffhireByProjectGroup is off; with
            // both options true this is false.
            liveOffHire = Session.MobileSystemOptions.LiveOffHire &&
                          !Session.MobileSystemOptions.OffhireByProjectGroup;
        }

        /// <summary>
        /// Walks the accessory tree below parent, matching each accessory's ParentRecId to the
        /// parent's InspRecId, and does nothing unless AutomaticallyOffhireAccessories is set.
        /// </summary>
        public override void OffHireAccessories(ContractOffHireItem parent)
        {
            if (Session.SystemOptions.AutomaticallyOffhireAccessories)
            {
                // ToList takes the matching accessories before the loop starts, so the loop works
                // over that fixed list while items are raised and changed.
                foreach (ContractOffHireItem accessory in State.GetItems(x => x.ParentRecId == parent.InspRecId,
                    refreshItemLock, Session.MobileSystemOptions.LiveOffHire).ToList())
                {
                    // Because && binds tighter than ||, any positive Quantity takes this branch,
                    // whereas a zero Quantity takes it only for sold sale items under
                    // OHSaleItemsAsSoldNotReturned. The assignment reduces to Quantity: with 5 on
                    // site and Quantity 2, 5 - (5 - 2) = 2.
                    if (accessory.Quantity > 0 || accessory.Quantity == 0 &&
                        Session.SystemOptions.OHSaleItemsAsSoldNotReturned && accessory.SalesItemsSold &&
                        (accessory.Type == ContractItem.TypeEnum.Sales || accessory.IsSale))
                    {
                        // scenario where it's been kept, don't adjust quantity but take it with us
                        accessory.QuantityOK = accessory.QuantityOnSite - (accessory.QuantityOnSite - accessory.Quantity);
                    }
                    else if (accessory.Type != ContractItem.TypeEnum.Sales && !accessory.IsSale)
                    {
                        // For a non-sale accessory reaching here, Quantity is zero or negative;
                        // with 5 on site and Quantity 0, all 5 are marked OK.
                        accessory.QuantityOK = accessory.QuantityOnSite - accessory.Quantity;
                    }
                    else if (Session.SystemOptions.OHSaleItemsAsSoldNotReturned)
                    {
                        // A sale accessory under the sold-not-returned option records its whole
                        // on-site quantity as sold and leaves QuantityOK as it was.
                        accessory.QuantitySold = accessory.QuantityOnSite;
                        accessory.SalesItemsSold = true;
                    }

                    // The transaction quantities, not QuantityOK, are what SaveTheOffHire and
                    // OffHireLocal read.
                    accessory.TransactionQuantityOK = accessory.QuantityOK;
                    RaiseLiveOffHireItem(accessory);

                    // Recursion carries the off-hire down to accessories of this accessory,
                    // following the ParentRecId chain.
                    OffHireAccessories(accessory);
                }
            }
        }

        /// <summary>
        /// Nothing is batched in live mode; each item is saved as it is confirmed, through
        /// LiveOffhire.
        /// </summary>
        public override void ProcessOffHires(Action<int> updateProgress)
        {
        }

        public void LiveOffhire(ContractOffHireItem offHireItem, Action<int> updateProgress)
        {
            // Matches the device item to the stored contract item by InspRECID; if none is found,
            // nothing is saved but progress is still reported.
            var contItem = Session.DBData.GetTable<ContractItem>().Where(x => x.InspRECID == offHireItem.InspRecId).FirstOrDefault();
            if (contItem != null)
            {
                SaveTheOffHire(contItem, offHireItem, State.MobileRecid);
                // Recalls are raised only when OffHireToOHNC is off and the item carries at least
                // one recall.
                if (!Session.SystemOptions.OffHireToOHNC && offHireItem.SupplierRecalls.Count > 0)
                {
                    ActionSupplierRecalls(offHireItem.SupplierRecalls, offHireItem);
                }
            }

            if (updateProgress != null)
            {
                // Progress advances by one per item handled, whether or not it was saved.
                updateProgress(1);
            }
        }

        public override void StartRefreshThread()
        {
            // StoppableThread hands RefreshWorker a delegate that reports when a stop has been
            // requested.
            refreshThread = new StoppableThread(RefreshWorker);
            refreshThread.Start();
        }

        public override void StopRefreshThread()
        {
            refreshThread?.Stop();
        }

        public override void HandleGroupedNonUniqueItems(string firstItemRecId)
        {
            // The group is keyed on its first item; if that item is no longer in State, nothing
            // happens.
            var item = State.GetItems(a => a.InspRecId == firstItemRecId, refreshItemLock, false).FirstOrDefault();
            if (item == null) return;
            // The first item's quantities are captured before ZeroOutQuantities runs on it, and
            // are passed on to the helper along with the other available items of the same ItemNo.
            // The helper then saves each item through LiveOffhire.
            var firstQuantities = BuildGroupedQuantities(item);
            ZeroOutQuantities(item);
            var groupedItems = GetAvailableItems(item.ItemNo);
            GroupedNonUniqueOffHireHelper.ProcessGroupedNonUniqueItems(item, groupedItems, firstQuantities,
                LiveOffhire);
        }

        protected override void Reset(bool preserveFilter)
        {
            base.Reset(preserveFilter);
            // Stopping here means a reset controller no longer refreshes items for the previous
            // contract.
            StopRefreshThread();
        }

        private void RefreshWorker(Func<bool> stopRequested)
        {
            try
            {
                // The stop request is checked only between passes, so stopping can take up to one
                // sleep plus one pass.
                while (!stopRequested())
                {
                    System.Threading.Thread.Sleep(refreshRate);

                    // While offline or outside the Offhire form state, the loop keeps sleeping
                    // without touching items.
                    if (Session.Online && State.State == ContractOffHireState.FormState.Offhire)
                    {
                        var liveOffHireRecords = RefreshSearch();
                        // A null search result ends this pass only; the next pass follows after
                        // the wait.
                        if (liveOffHireRecords == null) continue;
                        // flag all items as nonexistent on server
                        for (int j = 0; j < State.GetItemsCount(refreshItemLock, true); j++)
                        {
                            // Mark phase: every item starts unconfirmed, and only items matched in
                            // the server rows are flagged again.
                            State.GetItemByIndex(j, refreshItemLock, true).CheckedOnServer = false;
                        }

                        for (int i = 0; i < liveOffHireRecords.Rows.Count; i++)
                        {
                            DataRow liveItem = liveOffHireRecords.Rows[i];
                            // Server rows are matched to device items by their RECID column
                            // against InspRecId; rows with no device item are ignored.
                            var itemOnDevice = State.GetItems(item => item.InspRecId == liveItem["RECID"].ToString(), refreshItemLock, true).FirstOrDefault();
                            if (itemOnDevice != null)
                            {
                                // SetQuantity also sets CheckedOnServer under the lock; the repeat
                                // here leaves the flag the same.
                                SetQuantity(itemOnDevice, liveItem);
                                itemOnDevice.CheckedOnServer = true;
                            }
                        }

                        // remove the ones that don't exist on the server
                        for (int j = State.GetItemsCount(refreshItemLock, true) - 1; j >= 0; j--)
                        {
                            // Iterating from the end keeps indices of unvisited items stable while
                            // items are removed.
                            var item = State.GetItemByIndex(j, refreshItemLock, true);
                            if (!item.CheckedOnServer)
                            {
                                State.RemoveItem(item, refreshItemLock, true);
                            }
                        }

                        // One state-changed notification per pass, after all updates and removals.
                        RaiseStateChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop, so refreshing stops until the thread is started
                // again; the user sees a warning carrying the message and stack trace.
                var userMsg = textManager.RefreshWorkerException();
                var description = ex.Message + "\r\n" + ex.StackTrace;
                RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, userMsg, description));
            }
        }

        /// <summary>
        /// Both branches finish with OffHireLocal, so the device item is cleared whether the
        /// off-hire went to the server or was stored locally.
        /// </summary>
        private void SaveTheOffHire(ContractItem contItem, OffHireItem offHireItem, string mobileRecId = "")
        {
            if (Session.Online)
            {
                // The contract item is saved with the total being off-hired; for example, 3 OK, 1
                // damaged and 0 lost gives 4.
                SaveContItem(contItem, offHireItem.TransactionQuantityOK + offHireItem.TransactionQuantityDamaged + offHireItem.TransactionQuantityLost);
                RunOffHireTransaction(contItem, offHireItem, State.MobileRecid);
                OffHireLocal(offHireItem);

            }
            else
            {
                SaveOffHire(contItem, offHireItem,
                    offHireItem.TransactionQuantityOK,
                    offHireItem.TransactionQuantityDamaged,
                    offHireItem.TransactionQuantityLost,
                    OffHireEnums.Source.LiveOffhire, null, mobileRecId: mobileRecId);
                OffHireLocal(offHireItem);

            }
        }

        private void RunOffHireTransaction(ContractItem contItem, OffHireItem offHireItem, string mobileRecId = "")
        {
            // Two fresh ids are made here: one identifies the off-hire info record, and the other
            // identifies the split. The same ids go to the transaction and to the later damage and
            // fuel saves, which ties those records together.
            string ohinfoMobileRecid = Support.GetDummyRecId(Session.AppSettings.ProductType);
            string splitID = Support.GetDummyRecId(Session.AppSettings.ProductType);

            Transaction tran = CreateTransaction(
                contItem.InspRECID, contItem.ContNo, contItem.ItemNo,
                contItem.Description, offHireItem.Key,
                offHireItem.TransactionQuantityDamaged, offHireItem.TransactionQuantityLost, offHireItem.TransactionQuantityOK,
                offHireItem.Meter, offHireItem.DaysUnavail,
                OffHireEnums.Source.LiveOffhire, ohinfoMobileRecid, null, mobileRecId: mobileRecId,
                splitID: splitID, beyondRepair: offHireItem.BeyondRepair, salesItemsSold: offHireItem.SalesItemsSold);


            // Parallel.Invoke with a single action runs it and blocks until it finishes, so this
            // method returns only after the write and its follow-up saves.
            System.Threading.Tasks.Parallel.Invoke(() =>
            {
                try
                {
                    ElsaRaTranResultWrite results = transactionExecutor.ExecuteWriteTransaction(tran);
                    // Details from the server are kept whatever the outcome, so a saved failed
                    // transaction holds the server's message.
                    tran.Details = results.Details;

                    if (results.Success)
                    {
                        //All done, transaction completed.
                        tran.Status = Transaction.StatusEnum.CompletedOk;
                        Session.SaveTransaction(tran);

                        if (Session.SystemOptions.DamageAdmin)
                        {
                            // With DamageAdmin on, damages are saved against the generated ids;
                            // otherwise the damage images are completed instead.
                            SaveDamageAdminDamages(offHireItem, ohinfoMobileRecid, splitID, contItem.InspRECID, string.Empty);
                        }
                        else
                        {
                            //Complete the damage images, update filenames.
                            CompleteDamageImages(offHireItem.Key, contItem.ContNo, contItem.ItemNo, contItem.Description, contItem.InspRECID);
                        }

                        if (Session.SystemOptions.UseFuelManagement)
                        {
                            SaveFuelManagementCharges(offHireItem, ohinfoMobileRecid, contItem.InspRECID, mobileRecId, OffHireEnums.Source.LiveOffhire);
                        }

                    }
                    else
                    {
                        // A failed write is still saved, with whatever status it already had, and
                        // the user is shown the server details.
                        Session.SaveTransaction(tran);
                        string title = $"{textManager.OffHire()} {offHireItem.ItemNo}",

                               description = tran.Details;

                        RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, title,
                            description));
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown after a successful write, such as during damage or fuel
                    // saving, does not save the completed transaction again.
                    if (tran.Status != Transaction.StatusEnum.CompletedOk)
                    {
                        Session.SaveTransaction(tran);
                    }
                    string title = $"{textManager.OffHire()} {offHireItem.ItemNo}";
                    string description = $"{ex.Message}\r\n{ex.StackTrace}";
                    RaiseShowMessage(new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, title,
                                                              description));

                }
            });
        }

        private void OffHireLocal(OffHireItem offHireItem)
        {
            // On-site quantity drops by the transaction total; for example, 10 on site with 3 OK,
            // 1 damaged and 0 lost leaves 6.
            offHireItem.QuantityOnSite -= offHireItem.TransactionQuantityOK + offHireItem.TransactionQuantityDamaged + offHireItem.TransactionQuantityLost;
            offHireItem.QuantityDamaged = 0;
            offHireItem.QuantityLost = 0;
            offHireItem.QuantityOK = 0;

            offHireItem.QuantitySold = 0;
            offHireItem.SalesItemsSold = false;

            var dto = (ContractOffHireItem)offHireItem;
            // State is saved before the change is raised, so listeners see the persisted
            // quantities.
            SaveState();

            RaiseStateChanged();

            // Transaction quantities are cleared only after RaiseStateChanged, so handlers run
            // while they still hold the off-hired amounts.
            offHireItem.TransactionQuantityOK = 0;
            offHireItem.TransactionQuantityDamaged = 0;
            offHireItem.TransactionQuantityLost = 0;
        }

        private void SetQuantity(ContractOffHireItem itemOnDevice, DataRow liveItem)
        {
            // Taken because the refresh thread and the UI path both change item quantities.
            lock (refreshItemLock)
            {
                itemOnDevice.CheckedOnServer = true;
                itemOnDevice.QuantityDamaged = 0;
                itemOnDevice.QuantityLost = 0;
                itemOnDevice.QuantityOK = 0;
                itemOnDevice.QuantitySold = 0;
                itemOnDevice.SalesItemsSold = false;

                // Quantity on site is the hired QTY less what has been returned and what is
                // already off-hired. For example, take a corporate session with
                // GoodsInStageAfterJourney on and OffHireToOHNC off, with QTY 10, QtyRetd 2,
                // QtyOHInfoMobile 3 and FromJourney 1. That gives 10 - 2 - (3 - 1) = 6, before any
                // QtyOHInfo deduction.
                itemOnDevice.QuantityOnSite = Convert.ToDouble(liveItem["QTY"]);
                itemOnDevice.QuantityOnSite -= Convert.ToInt32(liveItem["QtyRetd"]);
                if (Session.IsCorporate)
                {
                    // Mobile off-hires that came from a journey are left out of the deduction only
                    // in the branch below; otherwise the full QtyOHInfoMobile is taken off.
                    int QtyOHinfoMobileMinusQtyOHinfoMobileFromJourney =
                        Convert.ToInt32(liveItem["QtyOHInfoMobile"]) -
                        Convert.ToInt32(liveItem["QtyOHInfoMobileFromJourney"]);
                    if (Session.MobileSystemOptions.GoodsInStageAfterJourney && !Session.SystemOptions.OffHireToOHNC)
                    {
                        itemOnDevice.QuantityOnSite -= QtyOHinfoMobileMinusQtyOHinfoMobileFromJourney;
                    }
                    else
                    {
                        itemOnDevice.QuantityOnSite -= Convert.ToInt32(liveItem["QtyOHInfoMobile"]);
                    }
                }
                else
                {
                    itemOnDevice.QuantityOnSite -= Convert.ToInt32(liveItem["QtyOHInfoMobile"]);
                }

                // QtyOHInfo is deducted only when GoodsInOHRSupport is off.
                if (!Session.MobileSystemOptions.GoodsInOHRSupport)
                {
                    itemOnDevice.QuantityOnSite -= Convert.ToInt32(liveItem["QtyOHInfo"]);
                }
            }
        }

        /// <summary>
        /// The four calls differ only in whether child contracts are searched, which list is sent
        /// and whether the parent filter is applied; each call lists the contract's NotOnHire
        /// items, ordered by stock number.
        /// </summary>
        private DataTable RefreshSearch()
        {
            DataTable dataTable;
            var groupFilter = contractHelperOffHire.GetGroupFilterOffHire();
            if (projectSearch)
            {
                // Child contract numbers are sent space-separated; for example, C1 and C2 become
                // "C1 C2".
                var tempList = string.Join(" ", childContracts);
                if (Session.MobileSystemOptions.FilterByParentAtOffhire)
                {
                    dataTable = contractHelperOffHire.GetContractItemsForRefresh(Contract.ContNo, SearchForOrderBy.StockNo, groupFilter, ContractItemDataFilter.NotOnHire, true, tempList, true);
                }
                else
                {
                    dataTable = contractHelperOffHire.GetContractItemsForRefresh(Contract.ContNo, SearchForOrderBy.StockNo, groupFilter, ContractItemDataFilter.NotOnHire, true, tempList, false);
                }
            }
            else
            {
                if (Session.MobileSystemOptions.FilterByParentAtOffhire)
                {
                    dataTable = contractHelperOffHire.GetContractItemsForRefresh(Contract.ContNo, SearchForOrderBy.StockNo, groupFilter, ContractItemDataFilter.NotOnHire, false, string.Empty, true);
                }
                else
                {
                    dataTable = contractHelperOffHire.GetContractItemsForRefresh(Contract.ContNo, SearchForOrderBy.StockNo, groupFilter, ContractItemDataFilter.NotOnHire, false, string.Empty, false);
                }
            }

            return dataTable;
        }

        private void ActionSupplierRecalls(List<SupplierRecallDTO> supplierRecalls, ContractOffHireItem item)
        {
            var postback = BuildPostback(item, supplierRecalls);
            // The postback goes to listeners, who decide whether the item is booked in for
            // service.
            RaiseSupplierRecallsFound(new EventArgClasses.SupplierRecallsFoundEventArgs(postback));
        }

        private SupplierRecallWarningPostBack BuildPostback(ContractOffHireItem item, List<SupplierRecallDTO> supplierRecalls)
        {
            void DontBookInToService()
            {
            }

            // The warning wording follows whether the item is unique or non-unique.
            SupplierRecallMessageType outpuMessageType = item.Unique ? SupplierRecallMessageType.Unique : SupplierRecallMessageType.Nonunique;

            return new SupplierRecallWarningPostBack(DontBookInToService, () =>
            {
                // The book-in action runs only when invoked through the postback; it serializes
                // the item's book-in parameters to JSON and saves a SupplierRecall transaction.
                var parameters = ItemHelperCorporate.BuildBookinParameters(item.ItemNo, Session);
                var serializedParameters = JsonConvert.SerializeObject(parameters);

                var transaction = new Transaction(TransactionType.SupplierRecall);
                transaction.Parameters.Add(ParameterType.JsonParameterList, serializedParameters);
                Session.SaveTransaction(transaction);
            },
                outpuMessageType, supplierRecalls);
        }
    }
}

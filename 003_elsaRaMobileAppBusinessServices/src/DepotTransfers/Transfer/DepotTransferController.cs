/*
 * Drives a depot transfer delivery: it loads a transfer by transaction number, keeps quantity
 * edits, and on completion records signature actions, queues one delivery transaction and lowers
 * local item quantities. State lives in two stores. The controller state row goes to
 * session.DBApp, while the transfer and its delivery items are copied into session.DBData tagged
 * with the state's Key, so ReloadDataFromLocalDatabase can rebuild them. Listeners hear of loads
 * and edits through FormStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using static elsaRa.Mobile.AppBusinessServices.Helpers.SignatureActionHelper;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Transfer
{
    public class DepotTransferController : ISignatureController<DepotTransferControllerState>
    {
        /// <summary>
        /// Looks up transfers and removes earlier per-state copies.
        /// </summary>
        private readonly DepotTransferSearchHelper searchHelper;

        public readonly IAppServices session;

        public event EventHandler FormStateChanged;

        public DepotTransferControllerState State { get; set; }

        public DepotTransferController(IAppServices activitySession)
        {
            session = activitySession ?? throw new ArgumentNullException(nameof(activitySession));
            searchHelper = new DepotTransferSearchHelper(session);
            State = new DepotTransferControllerState();
        }

        public void GetDepotTransfer(string transNo)
        {
            // The loaded flag and number are set whatever the search returns.
            DepotTransfer depotTransfer = searchHelper.SearchByTransNo(transNo);

            State.DepotTransfer = depotTransfer;
            State.DepotTransferLoaded = true;
            State.TransNo = transNo;

            RaiseFormStateChanged();
        }

        public void GetState()
        {
            State = session.DBApp.LoadSingle<DepotTransferControllerState>();
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        public void SaveState()
        {
            // Without a loaded transfer nothing is written, not even the state row.
            if (State.DepotTransfer != null)
            {
                // The state row is flushed before its Key is copied, so the transfer and its items
                // carry the key of the stored state.
                session.DBApp.FlushSingle<DepotTransferControllerState>(State);
                State.DepotTransfer.StateKey = State.Key;

                // Deleting the earlier copy under the same state key before inserting makes
                // repeated saves replace rows instead of duplicating them.
                searchHelper.DeleteDepotTransferByStateKey(State.DepotTransfer.StateKey);
                session.DBData.Insert(State.DepotTransfer);

                if (State.DepotTransfer.DeliveryItems != null)
                {
                    foreach (DepotTransferItem depotTransfer in State.DepotTransfer.DeliveryItems)
                    {
                        depotTransfer.StateKey = State.Key;
                        // Each item is replaced the same way, matched by state key and RecId.
                        searchHelper.DeleteDepotTransferItemByStateKey(depotTransfer.StateKey, depotTransfer.RecId);
                        session.DBData.Insert(depotTransfer);
                    }
                }
            }
        }

        public void ReloadDataFromLocalDatabase(string recId)
        {
            // Rebuilds the transfer from the copies SaveState stored under State.Key, keeping only
            // items of this transaction with Status 1 or 3 and Type 0.
            State.DepotTransfer = session.DBData.GetTable<DepotTransfer>().Where(d => d.StateKey == State.Key).FirstOrDefault();

            if (State.DepotTransfer != null)
            {
                State.DepotTransfer.DeliveryItems = session.DBData.GetTable<DepotTransferItem>()
                    .Where(d => d.StateKey == this.State.Key
                        && d.TransNo == this.State.DepotTransfer.TransNo
                        && (d.Status == 1m
                            || d.Status == 3m) && d.Type == 0m)
                    .ToList();
            }
            else
            {
                // With no stored copy, recId is passed on as the transaction number for a fresh
                // search.
                GetDepotTransfer(recId);
            }
        }

        public void Reset()
        {
            session.DBApp.Delete(State);
            State = new DepotTransferControllerState();
        }

        public void HandleQuantityChange(string newItemJSON)
        {
            DepotTransferItem newItem = DeserializeItem(newItemJSON);
            // Requires a loaded transfer with delivery items; an unmatched RecId changes nothing,
            // yet the state is still saved and listeners notified.
            DepotTransferItem currentItem = State.DepotTransfer.DeliveryItems.Where(a => a.RecId == newItem.RecId).FirstOrDefault();

            if (currentItem != null)
            {
                currentItem.Quantity = newItem.Quantity;
            }

            this.SaveState();
            this.RaiseFormStateChanged();
        }

        public void SaveDepotTransfer()
        {
            // The customer signature action is always recorded; a second, employee action is added
            // only when TwoSignatures is on.
            CreateMobileAction(false);
            if (session.MobileSystemOptions.TwoSignatures)
            {
                CreateMobileAction(true);
            }

            List<DeliverDepotTransferItemParameter> deliverParams = new List<DeliverDepotTransferItemParameter>();
            // All items go into a single transaction, and each is also deducted from its local
            // row.
            foreach (DepotTransferItem deliveryItem in State.DepotTransfer.DeliveryItems)
            {
                deliverParams.Add(BuildParameter(deliveryItem));
                CommitAllocationLocally(deliveryItem);
            }

            var parametersJson = JsonConvert.SerializeObject(deliverParams);

            var transaction = new Transaction(TransactionType.MobileDeliverDepotTransferItems);
            transaction.Parameters.Add(ParameterType.deliverdepottransferitems, parametersJson);
            session.SaveTransaction(transaction);

            // The state is written and then deleted by Reset, leaving a fresh empty state for the
            // next transfer.
            SaveState();
            Reset();
        }

        private DeliverDepotTransferItemParameter BuildParameter(DepotTransferItem deliveryItem)
        {
            // Quantity must have a value here; Value on a null quantity throws
            // InvalidOperationException.
            return new DeliverDepotTransferItemParameter()
            {
                Quantity = deliveryItem.Quantity.Value,
                RecId = deliveryItem.RecId
            };
        }

        private DepotTransferItem DeserializeItem(string item)
        {
            return JsonConvert.DeserializeObject<DepotTransferItem>(item);
        }

        private void CreateMobileAction(bool employeeSignature)
        {
            string username = string.Empty;

            // With one signature the name is always the customer's; with two, the employee action
            // uses the licensed username.
            if (!session.MobileSystemOptions.TwoSignatures)
            {
                username = State.CustomerName;
            }
            else
            {
                username = employeeSignature ? session.Userlicence.Username : State.CustomerName;
            }

            var signatureRequirements = new SignatureActionHelper.DepotTransferSignatureDetails(employeeSignature ? State.EmployeeSignature : State.CustomerSignature,
                State.DepotTransfer.RecId,
                username,
                State.SignatureNotes,
                DateTime.Now,
                DateTime.Now,
                State.DepotTransfer.TransNo,
                employeeSignature);

            SignatureActionHelper mobileActionHelper = new SignatureActionHelper(session);
            mobileActionHelper.SaveSignatureMobileAction(signatureRequirements);
        }

        public string GetSignatureText()
        {
            return string.Empty;
        }

        private void CommitAllocationLocally(DepotTransferItem itemToDeliver)
        {
            // Rows with a null StateKey are not the per-state copies SaveState inserts, so the
            // delivered quantity is taken off that row: 10 less 4 delivered leaves 6.
            var item = session.DBData
                .GetTable<DepotTransferItem>()
                .Where(d => d.StateKey == null && d.RecId == itemToDeliver.RecId)
                .FirstOrDefault();

            if (item != null)
            {
                // If either quantity is null the result is null.
                item.Quantity = item.Quantity - itemToDeliver.Quantity;
                // OriginalQuantity is taken from the delivered item.
                item.OriginalQuantity = item.OriginalQuantity = itemToDeliver.OriginalQuantity;
                session.DBData.Save(item);
            }
        }
    }
}

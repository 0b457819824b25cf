/*
 * Looks up a depot transfer by transaction number, going to the server when the session is online
 * and to the local database otherwise. An online result is deserialized from the transaction's
 * JSON and written into the local database along with each of its delivery items, so a later
 * offline search can find it. An offline search rebuilds the transfer and its qualifying delivery
 * items from stored rows.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class DepotTransferSearchHelper : DepotTransferSearchHelperBase
    {
        public DepotTransferSearchHelper(IAppServices session) : base(session)
        {
        }

        /// <summary>
        /// Callers must handle two different misses: offline it returns null when no stored row
        /// matches, while online a failed transaction gives an empty DepotTransfer.
        /// </summary>
        public DepotTransfer SearchByTransNo(string transNo)
        {
            if (!session.Online)
            {
                return SearchOfflineByRecId(transNo);
            }
            return SearchOnlineByTransNo(transNo);
        }

        private DepotTransfer SearchOnlineByTransNo(string transNo)
        {
            DepotTransfer depotTransfer = null;

            var parameter = new TextSearchParameter() { SearchText = transNo };
            // The session is cast to ITransactionManager, so a session that does not implement it
            // throws InvalidCastException here.
            var results = ((ITransactionManager)session).ExecuteTransaction(TransactionType.GETDEPOTTRANSFERDETAILS, parameter);

            if (results.Success)
            {
                depotTransfer = JsonConvert.DeserializeObject<DepotTransfer>(results.DataString);

                //Update the DB
                DeleteDepotTransfer(depotTransfer.RecId);
                // The delete runs before the insert for the transfer and for each item, so a
                // repeated search for the same transfer keys its stored rows by the same RecIds.
                session.DBData.Insert(depotTransfer);

                foreach (var item in depotTransfer.DeliveryItems)
                {
                    DeleteDepotTransferItem(item.RecId);
                    session.DBData.Insert(item);
                }
            }

            // A failed transaction falls through to here with depotTransfer still null, so the
            // caller gets a new empty transfer instead.
            return depotTransfer ?? new DepotTransfer();
        }

        private DepotTransfer SearchOfflineByRecId(string transNo)
        {
            // Only rows whose StateKey is null are considered, and if several share the TransNo
            // the first one returned is used. The projection copies the listed columns into a new
            // object and leaves DeliveryItems unset.
            var depotTransfer = session.DBData.GetTable<DepotTransfer>()
                                        .Where(a => a.TransNo.Equals(transNo) && a.StateKey == null)
                                        .Select(a => new DepotTransfer
                                        {
                                            RecId = a.RecId,
                                            TransNo = a.TransNo,
                                            RefNo = a.RefNo,
                                            LinkedOrder = a.LinkedOrder,
                                            LinkedTo = a.LinkedTo,
                                            Status = a.Status,
                                            DepotFrom = a.DepotFrom,
                                            DepotTo = a.DepotTo,
                                            DepartureDate = a.DepartureDate,
                                            DepartureTime = a.DepartureTime,
                                        })
                                        .FirstOrDefault();

            // Items must have Type 0 and Status 1 or 3, so an item with Status 2 is left out. The
            // first ToList runs the database query, and the projection into new items then runs in
            // memory.
            if (depotTransfer != null)
            {
                //Add the delivery items from the DB
                depotTransfer.DeliveryItems = session.DBData.GetTable<DepotTransferItem>()
                                                                .Where(i => i.TransNo.Equals(depotTransfer.TransNo)
                                                                && i.Type == 0
                                                                && (i.Status == 1 || i.Status == 3)
                                                                && i.StateKey == null)
                                                                .ToList()
                                                                .Select(i => new DepotTransferItem
                                                                {
                                                                    ItemNo = i.ItemNo,
                                                                    RecId = i.RecId,
                                                                    TransNo = i.TransNo,
                                                                    Type = i.Type,
                                                                    Desc = i.Desc,
                                                                    Quantity = i.Quantity,
                                                                    OriginalQuantity = i.Quantity,       //If the count hasn't been stored by API.
                                                                    Status = i.Status
                                                                })
                                                                .ToList();
            }
            // Null when nothing matched, since the item lookup is skipped in that case.
            return depotTransfer;
        }
    }
}

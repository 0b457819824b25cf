/*
 * Loads a depot transfer with its item lines for allocation, either from the server or from the
 * local database. Online, the header transaction's reply is written into the local cache: the
 * transfer row and each item line are deleted by RecId and reinserted, and allocation rows made
 * from those lines are removed. DownloadDepotTransfers fills the same tables in bulk, so the
 * offline search, which rebuilds the transfer and its lines from local tables, has data to read.
 * Sessions flagged IsCorporate also cache DepotTransferAllItems, and offline the lists built
 * depend on IsOffice.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Extensions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    /// <summary>
    /// Transfer Search helper base class
    /// </summary>
    public class DepotTransferAllocationSearchHelperBase : DepotTransferSearchHelperBase
    {
        /// <summary>
        /// Transfer Search helper class
        /// </summary>
        /// <param name="session"></param>
        public DepotTransferAllocationSearchHelperBase(IAppServices session)
            : base(session)
        {

        }

        /// <summary>
        /// Search for a depot transfer by transno for allocation.
        /// </summary>
        /// <param name="transNo"></param>
        /// <returns></returns>
        public DepotTransfer SearchByTransNoForAllocation(string transNo)
        {
            // Both branches search by transfer number. The online result is never null, while the
            // offline one is null when no local header with a null StateKey matches.
            if (!session.Online)
            {
                return SearchOfflineByRecIdForAllocation(transNo);
            }
            return SearchOnlineByRecIdForAllocation(transNo);
        }

        /// <summary>
        /// Downloads the depot transfers for offline allocation and caches each one with its items,
        /// as an online search by number does.
        /// </summary>
        public void DownloadDepotTransfers()
        {
            // Sends an empty parameter string and deserializes the reply's DataString straight
            // into a list of transfers.
            string jsonString = session.ExecuteTransaction(TransactionType.DownloadDepotTransfers, string.Empty).DataString;
            List<DepotTransfer> transfers = JsonConvert.DeserializeObject<List<DepotTransfer>>(jsonString);
            foreach (DepotTransfer transfer in transfers)
            {
                // Deletion by RecId comes before each insert, the same order the online search
                // uses for headers and lines.
                DeleteDepotTransfer(transfer.RecId);
                session.DBData.Insert(transfer);
                // For corporate sessions, the all-items list is appended to the group lines;
                // otherwise an empty list limits the loop to DepotTransferGroups. Unlike the
                // online search, no DeleteNewAllocations call is made here.
                foreach (DepotTransferItem depotTransferItem in transfer.DepotTransferGroups.Concat(session.IsCorporate ? transfer.DepotTransferAllItems : new List<DepotTransferItem>()))
                {
                    DeleteDepotTransferItem(depotTransferItem.RecId);
                    session.DBData.Insert(depotTransferItem);
                }
            }
        }

        /// <summary>
        /// Search for a depot transfer by transno online.
        /// </summary>
        /// <param name="transNo"></param>
        /// <returns></returns>
        private DepotTransfer SearchOnlineByRecIdForAllocation(string transNo)
        {
            // Stays null unless the transaction succeeds, and the return line swaps null for an
            // empty DepotTransfer.
            DepotTransfer results = null;
            TextSearchParameter parameter = new TextSearchParameter()
            {
                SearchText = transNo,
            };

            // The transfer number is sent as SearchText to the header transaction, whose reply
            // carries the header and its item lists.
            JSONResult jsonResult = session.ExecuteTransaction<TextSearchParameter>(TransactionType.DepotTransferGetHeader, parameter);
            if (jsonResult.Success)
            {
                results = JsonConvert.DeserializeObject<DepotTransfer>(jsonResult.DataString);
                // The header is written to the local table before its lines, so the offline search
                // can later find it by TransNo.
                DeleteDepotTransfer(results.RecId);
                session.DBData.Insert(results);

                foreach (DepotTransferItem depotTransferItem in results.DepotTransferGroups)
                {
                    DeleteDepotTransferItem(depotTransferItem.RecId);
                    session.DBData.Insert(depotTransferItem);
                    // Runs after the line is reinserted and removes DEPOTTRANSFERITEM rows
                    // recorded as allocated from this line's RecId.
                    DeleteNewAllocations(depotTransferItem.RecId);
                }

                // Only corporate sessions cache the full item list, and those lines get the same
                // delete, insert and allocation clearing.
                if (session.IsCorporate)
                {
                    foreach (DepotTransferItem depotTransferItem in results.DepotTransferAllItems)
                    {
                        DeleteDepotTransferItem(depotTransferItem.RecId);
                        session.DBData.Insert(depotTransferItem);
                        DeleteNewAllocations(depotTransferItem.RecId);
                    }
                }
            }
            // Callers always get an instance, and an empty DepotTransfer stands for a failed
            // request.
            return results ?? new DepotTransfer();
        }

        /// <summary>
        /// Search for a depot transfer by transno offline.
        /// </summary>
        /// <param name="transNo"></param>
        /// <returns></returns>
        private DepotTransfer SearchOfflineByRecIdForAllocation(string transNo)
        {

            // Only headers with a null StateKey are considered, and FirstOrDefault takes the first
            // one if several share the TransNo. The projection copies header fields only, so the
            // item lists are filled below.
            DepotTransfer results = session.DBData
                .GetTable<DepotTransfer>()
                .Where(a => (a.TransNo.Equals(transNo)) &&
                (a.StateKey == null))
                .Select(a => new DepotTransfer()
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
                    AllowDSServRep = a.AllowDSServRep
                })
                .FirstOrDefault();

            if (results != null)
            {
                // Office sessions build only DepotTransferGroups; other sessions build both lists
                // from the corporate stock table.
                if (session.IsOffice)
                {
                    // Left join on ItemNo: an item line with no office stock row is kept, and its
                    // Unique is taken as false.
                    var depotTransferItems =
                    (from depotTransferItem in session.DBData.GetTable<DepotTransferItem>()
                     join stock in session.DBData.GetTable<StockItemOffice>() on
                     depotTransferItem.ItemNo equals stock.ItemNo into data
                     from joinedStock in data.DefaultIfEmpty()
                     select new
                     {
                         // The Where below reads as Type 1, or Type 0 with Unique false, because
                         // && binds tighter than ||. For example, a Type 0 line whose stock item
                         // is Unique is left out, while a Type 0 line with no stock row is kept.
                         depotTransferItem.ItemNo,
                         depotTransferItem.RecId,
                         depotTransferItem.TransNo,
                         depotTransferItem.Desc,
                         depotTransferItem.Quantity,
                         depotTransferItem.Type,
                         depotTransferItem.StateKey,
                         Unique = (joinedStock != null) ? joinedStock.Unique : false,
                     })
                     .Where(depotTransferItem => depotTransferItem.TransNo.Equals(results.TransNo) && ((depotTransferItem.Type == 1) || (depotTransferItem.Type == 0) && (!depotTransferItem.Unique)) && (depotTransferItem.StateKey == null))
                    .ToList()
                    .Select(depotTransferItem => new DepotTransferItem()
                    {
                        ItemNo = depotTransferItem.ItemNo,
                        RecId = depotTransferItem.RecId,
                        TransNo = depotTransferItem.TransNo,
                        Desc = depotTransferItem.Desc,
                        Quantity = depotTransferItem.Quantity,
                        Type = depotTransferItem.Type,
                        Unique = Convert.ToDecimal(depotTransferItem.Unique),
                        OriginalQuantity = depotTransferItem.Quantity,
                    }).ToList();

                    // The list is materialised before the final Select, so Convert.ToDecimal runs
                    // in memory and turns Unique into 1 or 0; OriginalQuantity starts equal to
                    // Quantity.
                    results.DepotTransferGroups = depotTransferItems;
                }
                else
                {
                    // Item lines are pre-filtered by transNo and a null StateKey before the left
                    // join with corporate stock, and Status is carried along. The query stays
                    // deferred, so each of the two lists below runs it separately.
                    var add = (from depotTransferItem in (from a in session.DBData.GetTable<DepotTransferItem>() where (a.TransNo.Equals(transNo)) && (a.StateKey == null) select a)
                                                join stock in session.DBData.GetTable<StockItemCorporate>() on
                                                depotTransferItem.ItemNo equals stock.ItemNo into data
                                                from joinedStock in data.DefaultIfEmpty()
                                                select new
                                                {
                                                    depotTransferItem.ItemNo,
                                                    depotTransferItem.RecId,
                                                    depotTransferItem.TransNo,
                                                    depotTransferItem.Desc,
                                                    depotTransferItem.Quantity,
                                                    depotTransferItem.Type,
                                                    depotTransferItem.StateKey,
                                                    Unique = (joinedStock != null) ? joinedStock.Unique : false,
                                                    depotTransferItem.Status
                                                });

                    // Groups keep only Type 1 lines, with OriginalQuantity seeded from Quantity.
                    results.DepotTransferGroups = add.Where(depotTransferItem => depotTransferItem.TransNo.Equals(results.TransNo) && (depotTransferItem.Type == 1) && (depotTransferItem.StateKey == null))
                   .ToList()
                   .Select(depotTransferItem => new DepotTransferItem()
                   {
                       ItemNo = depotTransferItem.ItemNo,
                       RecId = depotTransferItem.RecId,
                       TransNo = depotTransferItem.TransNo,
                       Desc = depotTransferItem.Desc,
                       Quantity = depotTransferItem.Quantity,
                       Type = depotTransferItem.Type,
                       Unique = Convert.ToDecimal(depotTransferItem.Unique),
                       OriginalQuantity = depotTransferItem.Quantity,
                       Status = depotTransferItem.Status
                   }).ToList();

                    // All items keeps every Type and carries Status, but leaves OriginalQuantity
                    // at its default.
                    results.DepotTransferAllItems = add.Where(depotTransferItem => depotTransferItem.TransNo.Equals(results.TransNo) && (depotTransferItem.StateKey == null))
                   .ToList()
                   .Select(depotTransferItem => new DepotTransferItem()
                   {
                       ItemNo = depotTransferItem.ItemNo,
                       RecId = depotTransferItem.RecId,
                       TransNo = depotTransferItem.TransNo,
                       Desc = depotTransferItem.Desc,
                       Quantity = depotTransferItem.Quantity,
                       Type = depotTransferItem.Type,
                       Unique = Convert.ToDecimal(depotTransferItem.Unique),
                       Status = depotTransferItem.Status
                   }).ToList();
                }
            }
            // Null when no header matched, unlike the online path.
            return results;
        }

        /// <summary>
        /// Delete New Depot Trasfer Item with RecId
        /// </summary>
        /// <param name="recId"></param>
        public void DeleteNewAllocations(string recId)
        {
            // Passes recId through the ? placeholder and removes every item row whose
            // RecIdOfItemAllocatedFrom equals it; it does nothing when no such rows exist.
            string sqlCommand = "Delete from DEPOTTRANSFERITEM WHERE RecIdOfItemAllocatedFrom = ?";
            session.DBData.ExecuteNonQuery(sqlCommand, new object[] { recId });
        }
    }
}

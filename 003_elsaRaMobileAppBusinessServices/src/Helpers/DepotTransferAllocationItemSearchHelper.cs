/*
 * Looks up a single stock item for depot transfer allocation by exact item number or barcode,
 * optionally limited to one group code. Each public method picks a route from the session. Online
 * searches go to the server as a transaction, and the JSON reply is deserialized. Offline searches
 * query a local stock table: the office table when IsOffice is true, and the corporate table
 * otherwise. Offline queries accept only Hire or Sale items and return the first match or null,
 * while online ones return an empty result object when the transaction fails. Both offline paths
 * end with the group code in SubGroup; the corporate ones copy it there from GrpCode after the
 * query.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    /// <summary>
    /// DepotTransfer Search by item Number
    /// </summary>
    public class DepotTransferAllocationItemSearchHelper
    {
        /// <summary>
        /// Application Session
        /// </summary>
        private readonly IAppServices session;

        /// <summary>
        /// Depot Transfer Search with in group
        /// </summary>
        /// <param name="session"></param>
        public DepotTransferAllocationItemSearchHelper(IAppServices session)
        {
            // A null session is rejected here, so every later method can dereference it without
            // further checks.
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// Search for an allocation Item no
        /// </summary>
        /// <param name="searchText"></param>
        /// <returns></returns>
        public StockItemSearchResult SearchForAllocationItem(string searchText)
        {
            // Online is read on each call, so the same helper instance can take different routes
            // from one search to the next.
            if (!session.Online)
            {
                // When offline, IsOffice selects the office stock table, and any other session
                // falls through to the corporate table.
                if (session.IsOffice)
                {
                    return SearchOfflineForAllocationItem(searchText);
                }
                return SearchOfflineForAllocationItemCorp(searchText);
            }
            return SearchOnlineForAllocationItem(searchText);
        }

        /// <summary>
        /// Search for an allocation Item No within group
        /// </summary>
        /// <param name="searchText"></param>
        /// <param name="groupNo"></param>
        /// <returns></returns>
        public StockItemSearchResult SearchForAllocationItemWithinGroup(string searchText, string groupNo)
        {
            // Same routing as SearchForAllocationItem, with groupNo passed through to narrow the
            // match.
            if (!session.Online)
            {
                if (session.IsOffice)
                {
                    return SearchOfflineForAllocationItemWithinGroup(searchText, groupNo);
                }
                return SearchOfflineForAllocationItemWithinGroupCorp(searchText, groupNo);
            }
            return SearchOnlineForAllocationItemWithinGroup(searchText, groupNo);
        }

        /// <summary>
        /// Search for an allocation item inside group with online
        /// </summary>
        /// <param name="searchText"></param>
        /// <param name="groupNo"></param>
        /// <returns></returns>
        private StockItemSearchResult SearchOnlineForAllocationItemWithinGroup(string searchText, string groupNo)
        {
            // Starts as an empty object, so a failed transaction returns an instance with default
            // fields rather than null.
            StockItemSearchResult results = new StockItemSearchResult();
            SearchForItemForDepotTransferAllocationParameters parameter = new SearchForItemForDepotTransferAllocationParameters()
            {
                SearchText = searchText,
                SubGroupCode = groupNo
            };

            // The group code goes to the server as SubGroupCode under the partial-search
            // transaction, so the server decides what counts as a match here.
            JSONResult jsonResult = session.ExecuteTransaction<SearchForItemForDepotTransferAllocationParameters>(TransactionType.DepotTransferPartialSearchForItem, parameter);
            if (jsonResult.Success)
            {
                // Only a successful reply replaces the empty default, with its DataString read as
                // one result.
                results = Newtonsoft.Json.JsonConvert.DeserializeObject<StockItemSearchResult>(jsonResult.DataString);
            }
            return results;
        }

        /// <summary>
        /// Offline allocation item with in group Office
        /// </summary>
        /// <param name="searchText"></param>
        /// <param name="groupNo"></param>
        /// <returns></returns>
        private StockItemSearchResult SearchOfflineForAllocationItemWithinGroup(string searchText, string groupNo)
        {
            // Matches when ItemNo or Barcode equals searchText, the item is Hire or Sale, and
            // GrpCode equals groupNo. For example, a Hire item in another group is not returned.
            // FirstOrDefault yields null when nothing qualifies.
            return session.DBData
                .GetTable<StockItemOffice>()
                .Where(a => (a.ItemNo.Equals(searchText) || a.Barcode.Equals(searchText))
                && ((a.Type == StockItemEnums.ItemType.Hire) || (a.Type == StockItemEnums.ItemType.Sale)) && (a.GrpCode == groupNo))
                .Select(a => new StockItemSearchResult()
                {
                    RecId = a.RecId,
                    Description = a.Description,
                    ItemNo = a.ItemNo,
                    SerialNo = a.SerialNo,
                    SubGroup = a.GrpCode,
                    Unique = Convert.ToInt32(a.Unique),
                    Type = a.Type
                }).FirstOrDefault();

        }

        /// <summary>
        /// Offline allocation item with in group Corp
        /// </summary>
        /// <param name="searchText"></param>
        /// <param name="groupNo"></param>
        /// <returns></returns>
        private StockItemSearchResult SearchOfflineForAllocationItemWithinGroupCorp(string searchText, string groupNo)
        {
            // This projection fills GrpCode rather than SubGroup, and the step below copies it
            // across, so callers find SubGroup set just as on the office path.
            StockItemSearchResult results = session.DBData
            .GetTable<StockItemCorporate>()
            .Where(a => (a.ItemNo.Equals(searchText) || a.Barcode.Equals(searchText))
            && ((a.Type == StockItemEnums.ItemType.Hire) || (a.Type == StockItemEnums.ItemType.Sale)) && (a.GrpCode == groupNo))
            .Select(a => new StockItemSearchResult()
            {
                RecId = a.RecId,
                Description = a.Description,
                ItemNo = a.ItemNo,
                SerialNo = a.SerialNo,
                GrpCode = a.GrpCode,
                Unique = Convert.ToInt32(a.Unique),
                Type = a.Type
            }).FirstOrDefault();

            // Needed because FirstOrDefault returns null when no row matched.
            if (results != null)
            {
                results.SubGroup = results.GrpCode;
            }
            return results;
        }

        /// <summary>
        /// Search for an allocation item Online
        /// </summary>
        /// <param name="searchText"></param>
        /// <returns></returns>
        private StockItemSearchResult SearchOnlineForAllocationItem(string searchText)
        {
            // This empty default is what callers get when the transaction reports failure.
            StockItemSearchResult results = new StockItemSearchResult();
            TextSearchParameter parameter = new TextSearchParameter()
            {
                SearchText = searchText
            };

            // Uses the plain item search transaction with only the text, so no group limit is
            // sent.
            JSONResult jsonResult = session.ExecuteTransaction<TextSearchParameter>(TransactionType.DepotTransferSearchForItem, parameter);
            if (jsonResult.Success)
            {
                results = Newtonsoft.Json.JsonConvert.DeserializeObject<StockItemSearchResult>(jsonResult.DataString);
            }
            return results;
        }

        /// <summary>
        /// Search an allocation item offline
        /// </summary>
        /// <param name="searchText"></param>
        /// <returns></returns>
        private StockItemSearchResult SearchOfflineForAllocationItem(string searchText)
        {
            // Same filter as the group version without the GrpCode test, so an item from any group
            // qualifies; with several matches, only the first row returned is used.
            return session.DBData
                .GetTable<StockItemOffice>()
                .Where(a => (a.ItemNo.Equals(searchText) || a.Barcode.Equals(searchText)) && ((a.Type == StockItemEnums.ItemType.Hire) || (a.Type == StockItemEnums.ItemType.Sale)))
                .Select(a => new StockItemSearchResult()
                {
                    RecId = a.RecId,
                    Description = a.Description,
                    ItemNo = a.ItemNo,
                    SerialNo = a.SerialNo,
                    SubGroup = a.GrpCode,
                    Unique = Convert.ToInt32(a.Unique),
                    Type = a.Type
                }).FirstOrDefault();

        }

        /// <summary>
        /// Search an allocation Item with offline corp
        /// </summary>
        /// <param name="searchText"></param>
        /// <returns></returns>
        private StockItemSearchResult SearchOfflineForAllocationItemCorp(string searchText)
        {
            // Corporate counterpart of the office search; GrpCode is copied into SubGroup
            // afterwards, and only when a row was found.
            StockItemSearchResult results = session.DBData
                .GetTable<StockItemCorporate>()
                .Where(a => (a.ItemNo.Equals(searchText) || a.Barcode.Equals(searchText)) && ((a.Type == StockItemEnums.ItemType.Hire) || (a.Type == StockItemEnums.ItemType.Sale)))
                .Select(a => new StockItemSearchResult()
                {
                    RecId = a.RecId,
                    Description = a.Description,
                    ItemNo = a.ItemNo,
                    SerialNo = a.SerialNo,
                    GrpCode = a.GrpCode,
                    Unique = Convert.ToInt32(a.Unique),
                    Type = a.Type
                }).FirstOrDefault();

            if (results != null)
            {
                results.SubGroup = results.GrpCode;
            }
            return results;
        }
    }
}

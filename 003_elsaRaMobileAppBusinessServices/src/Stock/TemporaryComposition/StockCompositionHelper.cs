/*
 * Works with stock compositions, which link composed items to their underlying items.
 * DownloadStockCompositions replaces the local StockComposition table with the server list. The
 * offline lookups query that table for rows with positive quantity. GetListOfComposedItemNumbers
 * picks a source by session: office sessions get an empty list, offline sessions use the local
 * table and online sessions ask the server. Failed lookups return an empty list instead of
 * throwing.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition
{
    public static class StockCompositionHelper
    {
        /// <summary>
        /// Flush replaces the stored StockComposition table with the downloaded list; a null or
        /// failed response leaves the stored table as it is.
        /// </summary>
        public static void DownloadStockCompositions(IAppServices session)
        {
            // The request carries no search text, so the whole composition list is fetched.
            var response = session.ExecuteTransaction<string>(TransactionType.GetCompositionItemsList, string.Empty);
            // Success != true also covers a null Success.
            if (response == null || response.DataString == null || response.Success != true) return;
            var stockCompositions = JsonConvert.DeserializeObject<List<StockComposition>>(response.DataString);

            session.DBData.Flush(stockCompositions);
        }

        public static List<string> GetListOfComposedItemNumbers(string itemNo, IAppServices session)
        {
            // Office sessions are checked before the online state, so they get an empty list even
            // when online.
            if (session.IsOffice)
            {
                return new List<string>();
            }
            else if (!session.Online)
            {
                return GetListOfComposedItemNumbersOffline(itemNo, session);
            }
            else
            {
                return GetListOfComposedItemNumbersOnline(itemNo, session);
            }
        }

        public static List<StockComposition> GetStockCompositionOffline(string searchText, IAppServices session)
        {
            // Substring match: searching "12" also returns rows for "A120".
            return session.DBData.GetTable<StockComposition>()
                    .Where(a => a.UnderLyingItemNo.Contains(searchText) && a.Qty > 0).ToList();
        }

        public static List<StockComposition> GetExactStockCompositionOffline(string searchText, IAppServices session)
        {
            // Exact match on the underlying item number, with positive quantity only.
            return session.DBData.GetTable<StockComposition>()
                .Where(a => a.UnderLyingItemNo == searchText && a.Qty > 0).ToList();
        }

        public static bool IsItemAComponentInAComposedItem(string itemNo, IAppServices session)
        {
            // True when at least one composition has a positive quantity of this item.
            return session.DBData.GetTable<StockComposition>()
                    .Any(a => a.UnderLyingItemNo == itemNo && a.Qty > decimal.Zero);
        }

        private static List<string> GetListOfComposedItemNumbersOffline(string itemNo, IAppServices session)
        {
            if (itemNo == null)
            {
                return new List<string>();
            }

            // The item number is tried first, then the barcode, so a scanned barcode resolves to
            // its stock item.
            var stockItem = session.DBData.GetTable<StockItemCorporate>()
                    .FirstOrDefault(a => a.ItemNo == itemNo)
                    ?? session.DBData.GetTable<StockItemCorporate>()
                        .FirstOrDefault(a => a.Barcode == itemNo);

            // An unknown item, or one whose Unique is false, has no composed items.
            if (stockItem?.ItemNo == null || stockItem?.Unique == false)
            {
                return new List<string>();
            }

            // The resolved item number replaces the input, so a barcode still matches composition
            // rows keyed by item number.
            itemNo = stockItem.ItemNo;
            // Disassembled compositions are excluded. An item number can appear more than once if
            // several rows match.
            return session.DBData.GetTable<StockComposition>()
                .AsEnumerable().Where(a => a.UnderLyingItemNo == itemNo && a.Qty > 0 && a.Disassembled == false)
                .Select(a => a.ItemNo).ToList();
        }

        private static List<string> GetListOfComposedItemNumbersOnline(string itemNo, IAppServices session)
        {
            // The raw input is sent as-is; no barcode resolution happens online.
            var parameter = new TextSearchParameter
            {
                SearchText = itemNo
            };

            var response = session.ExecuteTransaction(TransactionType.GetComposedItemNumbersList, parameter);
            // A failed or empty response gives the same empty list as having no matches.
            if (response != null && response.DataString != null && response.Success == true)
            {
                return JsonConvert.DeserializeObject<List<string>>(response.DataString);
            }
            else
            {
                return new List<string>();
            }
        }
    }
}

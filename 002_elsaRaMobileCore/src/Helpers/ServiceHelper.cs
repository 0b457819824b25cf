/*
 * Reads and caches service data for stock items. When online it fetches the data from the server
 * through the session's transactions; otherwise it reads the session's local tables.
 * GetItemServiceRecord fetches service records for an item, replaces the matching cached records
 * and supplier recalls, then reads the result back through LoadItemServiceRecords and
 * LoadSupplierRecalls, so online and offline calls go through the same filters. GetItemServices
 * refreshes and returns the cached service types for a group or item, and GetServiceDescription
 * looks a code up in that list. All state lives in the session's local store except the last
 * parsed service date, which GetLastServiceDate returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Common.Helpers;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.Core.MobileWorkingService;
using ElsaRaTranResult = elsaRa.Mobile.Core.MobileWorkingService.ElsaRaTranResult;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;

namespace elsaRa.Mobile.Core.Helpers
{
    public class ServiceHelper : IServiceHelper
    {
        /// <summary>
        /// These are the number of numbered service columns read from the single server row when no
        /// group code is given. The Corporate product type uses 6 and every other product type uses
        /// 21.
        /// </summary>
        const int ServiceCountCorporate = 6;
        const int ServiceCountOffice = 21;

        /// <summary>
        /// Every server transaction, option lookup and local DBData read or write in this class
        /// goes through this session.
        /// </summary>
        private Session session;
        /// <summary>
        /// Holds the last LastService date parsed by the group-less path of GetItemServices. It is
        /// never reset, so it keeps its value across calls and stays null until one such date
        /// parses.
        /// </summary>
        public DateTime? last ;
        public ServiceHelper(Session session)
        {
            this.session = session;
        }
        /// <summary>
        /// Gets the item service records by transaction.
        /// </summary>
        /// <param name="itemNo">The item number or barcode.</param>
        /// <returns></returns>
        public List<StockItemServiceRecord> GetItemServiceRecord(String itemNo, String depot, String recId, bool allowMultipleRecords, bool useOfflineData)
        {
            // Only dbData and supplierRecallDTOs feed the result. The server reply in ServiceItems
            // reaches the caller only after it has been saved and reloaded from the local store.
            List<StockItemServiceRecord> ServiceItems = new List<StockItemServiceRecord>();
            List<StockItemServiceRecord> dbData = new List<StockItemServiceRecord>();
            List<SupplierRecallDTO> supplierRecallDTOs = new List<SupplierRecallDTO>();

            // With a single depot the depot is cleared, so the server receives an empty depot and
            // LoadItemServiceRecords skips its depot filter.
            if (session.SystemOptions.SingleDepot)
                depot = string.Empty;

            // useOfflineData forces the cached path even when a connection exists.
            if (session.Online && !useOfflineData)
            {
                // Get the service search config
                string serializedSearchConfig = JsonConvert.SerializeObject(session.MobileSystemOptions.GetSearchConfig());

                // The item number is always sent as a non-barcode value, and on-site repair is
                // requested only for corporate sessions.
                GetStockItemServiceParameters tranParams = new GetStockItemServiceParameters()
                {
                    ItemNumber = itemNo,
                    Depot = depot,
                    IsItemBarcode = false,
                    RecID = recId,
                    LanguageId = session.Userlicence.LanguageId,
                    SerializedAdvancedSearchConfig = serializedSearchConfig, 
                    OnlyFindItemsFromLoggedInDepot = session.MobileSystemOptions.OnlyBookOutFromTheLoggedInDepot,
                    IsMultipleBarcodesOn = session.SystemOptions.MultipleBarcodes,
                    AllowOnSiteRepair = session.IsCorporate ? session.MobileSystemOptions.AllowOnSiteRepair : false
                };

                JSONResult res = session.ExecuteTransaction(TransactionType.Get_ServiceItem, tranParams);
                // If the transaction fails or returns no data, the cache is not read either, so
                // the method returns an empty list.
                if (res.Success && res.DataString != null)
                {
                    ServiceItems = JsonConvert.DeserializeObject<List<StockItemServiceRecord>>(res.DataString);

                    // Cached records and recalls for each returned item are removed first, so the
                    // reload below sees only the server's version. The delete uses the same depot
                    // and record id filters as the reload.
                    foreach (StockItemServiceRecord s in ServiceItems)
                    {                        
                        session.DBData.DeleteCollection(LoadItemServiceRecords(s.ItemNo, depot, recId));
                        session.DBData.DeleteCollection(LoadSupplierRecalls(s.ItemNo));                        
                    }

                    // The single | evaluates both sides. Saving happens only when the server
                    // returned exactly one item or the caller allows several. For example, two
                    // items with allowMultipleRecords false are deleted above but not saved, so
                    // the reload finds none of them.
                    if (ServiceItems.Count == 1 | allowMultipleRecords)
                    {
                        foreach (StockItemServiceRecord s in ServiceItems)
                        {
                            // Don't bother replacing existing inspection records file if the server stock item/ inspection record does not meet the criteria
                            // i.e. if data was returned from server in the first place.

                            session.DBData.Save(s);

                            // The null-conditional and empty fallback mean an item without recalls
                            // saves nothing here.
                            foreach (SupplierRecallDTO supplierRecall in s?.SupplierRecalls ?? Enumerable.Empty<SupplierRecallDTO>())
                            {
                                session.DBData.Save(supplierRecall);
                            }
                        }
                    }

                    // Each pass adds that item's cached records and recalls to dbData and
                    // supplierRecallDTOs, so every returned item is included.
                    foreach (string n in ServiceItems.Select(s => s.ItemNo).Distinct())
                    {
                        dbData.AddRange(LoadItemServiceRecords(n, depot, recId));
                        supplierRecallDTOs.AddRange(LoadSupplierRecalls(n));
                    }
                }
            }
            else
            {
                // Offline, itemNo may match either Barcode or ItemNo. Recalls are therefore loaded
                // by each found record's ItemNo rather than by the input value, so a barcode input
                // still finds its item's recalls.
                dbData = LoadItemServiceRecords(itemNo, depot, recId);
                supplierRecallDTOs = dbData.Select(r => r.ItemNo).Distinct().SelectMany(n => LoadSupplierRecalls(n)).ToList();
            }

            // Every returned record gets the recalls loaded for its own item number.
            foreach (StockItemServiceRecord r in dbData)
            {
                // A record whose item has no cached recalls gets an empty list rather than null.
                r.SupplierRecalls = supplierRecallDTOs.Where(a => a.ItemNo == r.ItemNo).ToList();
            }

            return dbData;
        }

        /// <summary>
        /// Returns an empty string when no service has the code. An empty description falls back to
        /// the ServicePeriod resource text, a space and the code, so code 3 gives that text
        /// followed by " 3".
        /// </summary>
        public string GetServiceDescription(string serviceCode, string itemGrpCode)
        {
            string result = string.Empty;
            var services = new List<ItemService>();

            // Without alternate service types the group code is ignored, and the group-less
            // numbered service list is used.
            if (session.SystemOptions.AlternateServiceTypes)
                services = GetItemServices(itemGrpCode, String.Empty);
            else
                services = GetItemServices(string.Empty, string.Empty);
            
            // If the list holds duplicate codes, the first match wins.
            ItemService service = services.Where(x => x.Code == serviceCode).FirstOrDefault();

            if (service != null) 
            {
                // Get default text if Service Description is not set
                if (string.IsNullOrEmpty(service.Description))
                    result = string.Format(Common.Resources.Strings.ServicePeriod + " " + service.Code);
                else
                    result = service.Description;
            }                

            return result; 
        }

        /// <summary>
        /// Refreshes the cached services for this group, item and user from the server when online,
        /// then always answers from the local table. Offline calls and failed transactions
        /// therefore return whatever was cached earlier.
        /// </summary>
        public List<ItemService> GetItemServices(String groupCode, String itemNo)
        {
            if (session.Online)
            {
                Transaction tran = new Transaction(TransactionType.Get_ItemService);
                tran.Parameters.Add(ParameterType.UserName, session.Userlicence.Username);
                tran.Parameters.Add(ParameterType.GroupCode, groupCode);
                tran.Parameters.Add(ParameterType.ItemNumber, itemNo);
                tran.Parameters.Add(ParameterType.MultipleBarcodes, session.SystemOptions.MultipleBarcodes);
                tran.Parameters.Add(ParameterType.Depot, session.Depot);
                ElsaRaTranResult res = session.ExecuteTransaction(tran);
                if (res.Success)
                {
                    // Picks how many numbered columns to read: 6 for Corporate and 21 for any
                    // other product type.
                    int servicecount = ServiceCountOffice;
                    if (session.AppSettings.ProductType == ElsaRaProductVersionEnum.Corporate)
                    {
                        servicecount = ServiceCountCorporate;
                    }

                    // Cached rows for this group, item and user are removed only after a
                    // successful transaction, so a failed call keeps the old cache.
                    session.DBData.ExecuteNonQuery("Delete From ItemService Where GrpCode = ? and UserName = ? and ItemNo = ?", groupCode, session.Userlicence.Username, itemNo);
                    // An empty group code means the server returns one wide row with numbered
                    // columns. A group code means it returns one row per service.
                    if (groupCode.Length == 0)
                    {
                        // Only the first row is read in this path.
                        DataRow r = res.Data.Tables[TableNames.ItemService].Rows[0];
                        for (int i = 0; i < servicecount; i++)
                        {
                            ItemService record = new ItemService();
                            // Codes are 1-based strings. With 6 services the loop builds codes 1
                            // to 6 and reads SerDesc#1 to SerDesc#6 and SLAccess#1 to SLAccess#6.
                            record.Code = Convert.ToString(i + 1);
                            record.Description = r["SerDesc#" + record.Code].ToString();
                            record.Access = Convert.ToBoolean(r["SLAccess#" + record.Code]);
                            record.ItemNo = itemNo;
                            record.GrpCode = groupCode;
                            record.Username = session.Userlicence.Username;

                            // Period data is read only when the table carries an ItemNo column.
                            // Otherwise the item number and period fields are cleared to empty and
                            // zero.
                            if (res.Data.Tables[TableNames.ItemService].Columns.Contains("ItemNo"))
                            {
                                record.ItemNo = r["ItemNo"].ToString();
                                record.Period = (ItemService.PeriodType)Convert.ToInt16(r["PerType#" + record.Code]);
                                record.Interval = (long)Convert.ToInt32(r["Period#" + record.Code]);
                                record.LastInterval = (long)Convert.ToInt32(r["PeriodLast#" + record.Code]);
                                // A LastService value that fails to parse is skipped, leaving
                                // LastService unset and last unchanged. When several values parse,
                                // last ends with the highest-numbered one.
                                try
                                {
                                    record.LastService = DateTime.Parse(r["LastService#" + record.Code].ToString());
                                    last = record.LastService;
                                }
                                catch { }
                            } // Office data isn't stored for the service function
                            else
                            {
                                record.ItemNo = string.Empty;
                                record.Period = 0;
                                record.Interval = 0;
                                record.LastInterval = 0;
                            }
                            session.DBData.Save(record);
                        }
                    }
                    else
                    {
                        // If there isn't any data returned from the transaction then don't execute this loop
                        
                        foreach (System.Data.DataRow r in res.Data.Tables[TableNames.ItemService].Rows)
                        {
                            ItemService record = new ItemService();
                            record.Code = r["Code"].ToString();
                            record.Description = r["Description"].ToString();
                            // Access is granted when the row's UserName is not DBNull.
                            record.Access = r["UserName"] != DBNull.Value;
                            record.ItemNo = itemNo;
                            record.GrpCode = groupCode;
                            record.Username = session.Userlicence.Username;

                            if (res.Data.Tables[TableNames.ItemService].Columns.Contains("ItemNo"))
                            {
                                record.ItemNo = r["ItemNo"].ToString();
                                record.Period = (ItemService.PeriodType)Convert.ToInt16(r["PerType"]);
                                record.Interval = (long)Convert.ToInt32(r["Period"]);
                                record.TestCode = r["TestCode"].ToString();
                                // If PeriodLast fails to convert, LastService is not read either,
                                // since both share one try block.
                                try
                                {
                                    record.LastInterval = (long)Convert.ToInt32(r["PeriodLast"]);
                                    record.LastService = Convert.ToDateTime(r["LastService"]);
                                }
                                catch { }
                            } // Office data isn't stored for the service function
                            else
                            {
                                record.ItemNo = string.Empty;
                                record.Period = 0;
                                record.Interval = 0;
                                record.LastInterval = 0;
                            }

                            session.DBData.Save(record);
                        }
                    }
                }
            }

            // The filter uses the itemNo argument, while saved records may take ItemNo from the
            // server row. A record saved with a different server ItemNo is therefore not returned
            // here.
            return session.DBData.GetTable<ItemService>().Where(x => x.GrpCode == groupCode && x.ItemNo == itemNo && x.Username == session.Userlicence.Username).ToList();

        }

        /// <summary>
        /// Builds a filter chain over the cached records, where each filter applies only when its
        /// condition holds. The item filter matches either the barcode or the item number.
        /// </summary>
        public List<StockItemServiceRecord> LoadItemServiceRecords(string itemNo, string depot, string inspRecId)
        {
            var itemServiceRecords = session.DBData.GetTable<StockItemServiceRecord>();

            // The depot narrows results only when the option to book out from the logged-in depot
            // is on.
            if (!string.IsNullOrEmpty(depot) && session.MobileSystemOptions.OnlyBookOutFromTheLoggedInDepot)
                itemServiceRecords = itemServiceRecords.Where(x => x.Depot == depot);

            if (!string.IsNullOrEmpty(inspRecId))
                itemServiceRecords = itemServiceRecords.Where(x => x.InspRecId == inspRecId);

            itemServiceRecords = itemServiceRecords.Where(x => x.Barcode == itemNo || x.ItemNo == itemNo);

            // Office sessions see only in-depot items. Other sessions see in-depot and on-site
            // items, unless on-site repair is allowed, in which case no location filter applies.
            if (session.IsOffice)
                itemServiceRecords = itemServiceRecords.Where(x => (int)x.OnSite == (int)LocationStatusEnum.InDepot);
            else if (!session.MobileSystemOptions.AllowOnSiteRepair)
                itemServiceRecords = itemServiceRecords.Where(x => (int)x.OnSite == (int)LocationStatusEnum.InDepot || (int)x.OnSite == (int)LocationStatusEnum.OnSite);

            return itemServiceRecords.ToList().ToList();
        }
        
        /// <summary>
        /// Reads cached recalls by exact item number, so barcodes are not matched here.
        /// </summary>
        private List<SupplierRecallDTO> LoadSupplierRecalls(string itemNo)
        {            
            return session.DBData.GetTable<SupplierRecallDTO>().Where(a => a.ItemNo == itemNo).ToList();
        }

        /// <summary>
        /// Returns null until GetItemServices has parsed a LastService date in its group-less path.
        /// </summary>
        public DateTime?  GetLastServiceDate() { return last; }

    }
}

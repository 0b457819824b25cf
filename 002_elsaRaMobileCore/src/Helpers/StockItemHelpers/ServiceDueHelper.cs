/*
 * Gives two routes to service-due information for a stock item. GetItemServicesDue returns nothing
 * for an empty item number. When online, it requests that item's dues, optionally narrowed by
 * contract. Each returned row replaces the stored row with the same ItemNo and Name. The method
 * then returns whatever is stored locally for the item. GetItemServicesDueCorp instead sends a
 * parameter object through a JSON transaction and returns the deserialised list directly, never
 * null.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using ElsaRaTranResult = elsaRa.Mobile.Core.MobileWorkingService.ElsaRaTranResult;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;

namespace elsaRa.Mobile.Core.Helpers.StockItemHelpers
    {
    public class ServiceDueHelper : HelperBase, IServiceDueHelper
        {
        public ServiceDueHelper(ISession session) : base(session) { }
        public IEnumerable<StockItemServiceDue> GetItemServicesDue(string itemNo, string contNo)
            {
            // Null or empty item numbers return an empty sequence without a server call or a local
            // query.
            if (string.IsNullOrEmpty(itemNo))
                {
                return Enumerable.Empty<StockItemServiceDue>();
                }

            if (session.Online)
                {
                Transaction transaction = new Transaction(TransactionType.GetServiceDues);

                transaction.Parameters.Add(ParameterType.ItemNo, itemNo);

                // The contract is only sent when it contains non-whitespace characters, so "  "
                // behaves like no contract.
                if (!string.IsNullOrWhiteSpace(contNo))
                    {
                    transaction.Parameters.Add(ParameterType.ContractNumber, contNo);
                    }

                ElsaRaTranResult result = session.ExecuteTransaction(transaction);

                if (result.Success)
                    {
                    // The rows are read from the table named by TableNames.ServicesDue, not by
                    // position.
                    foreach (DataRow dr in result.Data.Tables[TableNames.ServicesDue].Rows)
                        {
                        // The stored row is keyed on the ItemNo returned in the data; the final
                        // load filters on the itemNo argument.
                        string itemNoData = dr["ItemNo"].ToString();

                        string name = dr["Name"].ToString();

                        // Only the row matching this ItemNo and Name is removed, so other stored
                        // dues for the item stay in place.
                        session.DBData.ExecuteNonQuery("Delete From StockItemServiceDue Where ItemNo = ? AND Name = ?", itemNoData, name);

                      
                        StockItemServiceDue itemServiceDue = new StockItemServiceDue
                            {
                            ItemNo = itemNoData,
                            Name = name,
                            ServiceDue = (DateTime)dr["ServiceDue"],
                            WarningPeriodStarts = (DateTime)dr["WarningPeriodStarts"]
                            };

                        session.DBData.Save(itemServiceDue);
                        }
                    }
                }

            return LoadItemServicesDue(itemNo);
            }

        private IList<StockItemServiceDue> LoadItemServicesDue(string itemNo)
            {
            string query =
                "Select * From StockItemServiceDue Where ItemNo = ?";

            // The item number is bound as a query parameter, not concatenated into the SQL text.
            return session.DBData.Query<StockItemServiceDue>(query, itemNo).ToList();
            }

        public List<ServiceDueSearchResult> GetItemServicesDueCorp(string ItemNo, string contNo, bool fromContract, bool fromSale, bool fromDepotTransfer, string groupRecID, ServiceDueEnums.ServiceDueDepotTransferDirection dTDirection)
            {
            List<ServiceDueSearchResult> resultList = new List<ServiceDueSearchResult>();
            // UseContStartEndDates and FromContract both take fromContract; depot and language
            // come from the session.
            GetServicesDueParameters parameter = new GetServicesDueParameters() { Depot = session.Depot, ItemNo = ItemNo, UserLang = session.Userlicence.LanguageId, UseContStartEndDates = fromContract, FromContract = fromContract, FromSale = fromSale, FromDepotTransfer = fromDepotTransfer, ContNo = contNo, GroupRecID = groupRecID, DTDirection = dTDirection };
            JSONResult jsonResult = session.ExecuteTransaction<GetServicesDueParameters>(TransactionType.GetServicesDesPrepareToReportJson, parameter);


            if (jsonResult.Success)
                {
                resultList =
                    JsonConvert.DeserializeObject<List<ServiceDueSearchResult>>(
                        jsonResult.DataString);
                }
            // A failed call leaves the empty list, and a null deserialisation result (for example,
            // a DataString of "null") is also turned into an empty list.
            return resultList ?? new List<ServiceDueSearchResult>();
            }
        }
    }

/*
 * Answers whether a stock item can be supplied, in two forms. The CheckAvailability overloads fill
 * in defaults and chain to the full version. That version asks the server, when online, for an
 * integer that is cast to ItemAvailability. Without an online result it returns Unknown, or
 * Available when offline and returnAvailOffline is true. CheckStockAvailability builds a
 * CheckStockMobileParameters from its arguments, the session's depot and user, and the corporate
 * user override options. It sends that through a JSON transaction without branching on
 * session.Online and returns the deserialised result, or an empty one.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using ElsaRaTranResult = elsaRa.Mobile.Core.MobileWorkingService.ElsaRaTranResult;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using elsaRa.Mobile.Core.Models;
using Newtonsoft.Json;
using System;
using static elsaRa.Mobile.CommonData.Enums.StockItemEnums;

namespace elsaRa.Mobile.Core.Helpers.StockItemHelpers
    {
    public class StockItemAvailabilityHelper : HelperBase, IStockItemAvailabilityHelper
        {
        public StockItemAvailabilityHelper(ISession session) : base(session) { }

        #region Public
        /// <summary>
        /// Uses the current time for both start and end, with hire and allocated set to false.
        /// </summary>
        public ItemAvailability CheckAvailability(string itemNo, double quantity, string orderRecId)
            {
            return CheckAvailability(itemNo, quantity, DateTime.Now, DateTime.Now, orderRecId, false, false);
            }

        /// <summary>
        /// Forwards with an empty allocation contract, so no contract parameter is sent, and
        /// returnAvailOffline keeps its default of true.
        /// </summary>
        public ItemAvailability CheckAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, bool itemIsHire, bool itemIsAllocated)
            {
            return CheckAvailability(itemNo, quantity, startDate, endDate, orderRecId, itemIsHire, itemIsAllocated, string.Empty);
            }

        public ItemAvailability CheckAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, bool itemIsHire, bool itemIsAllocated, string allocationContract, bool returnAvailOffline = true)
            {
            // Unknown stays the answer when the online call does not succeed.
            ItemAvailability itemAvailability = ItemAvailability.Unknown;

            if (session.Online)
                {
                Transaction transaction = new Transaction(TransactionType.GetItemAvailabilityPrepareToMobileJson);

                transaction.Parameters.Add(ParameterType.ItemNo, itemNo);
                transaction.Parameters.Add(ParameterType.Quantity, quantity);
                transaction.Parameters.Add(ParameterType.StartDate, startDate);
                transaction.Parameters.Add(ParameterType.EndDate, endDate);
                transaction.Parameters.Add(ParameterType.OrderRecId, orderRecId);		
                transaction.Parameters.Add(ParameterType.UserName, session.Userlicence.Username);
                transaction.Parameters.Add(ParameterType.ItemIsAllocated, itemIsAllocated);
                transaction.Parameters.Add(ParameterType.ItemIsHire, itemIsHire);
                // The depot sent for the check is always the session's depot.
                transaction.Parameters.Add(ParameterType.CheckAvailabilityDepot, session.Depot);

                
                //its a contract (for select on the Alc Items page)
                if (!string.IsNullOrEmpty(allocationContract))
                    {
                    transaction.Parameters.Add(ParameterType.ContractNumber, allocationContract);
                    }

                ElsaRaTranResult result = session.ExecuteTransaction(transaction);

                if (result.Success)
                    {
                    // A server value equal to DoOverBooked is reported as NotAvailable. Any other
                    // integer is cast directly, and a C# enum cast does not reject values outside
                    // the defined members.
                    if (result.DataValue == (int) ItemAvailability.DoOverBooked)
                        {
                        itemAvailability = ItemAvailability.NotAvailable;
                        }
                    else
                        {
                        itemAvailability = (ItemAvailability)result.DataValue;
                        }
                    }
                }
            else //when offline
                {
                // Offline, with the default returnAvailOffline of true, the item is reported as
                // Available without any check.
                itemAvailability = returnAvailOffline
                    ? ItemAvailability.Available
                    : ItemAvailability.Unknown;
                }
            return itemAvailability;
            }

        /// <summary>
        /// Forwards to the full overload with an empty allocation contract and both depot-transfer
        /// flags false.
        /// </summary>
        public CheckStockMobileResult CheckStockAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate,
            string orderRecId, bool itemIsHire, bool itemIsAllocated, bool depotOverride, bool fromServiceRepair, bool loading, bool fromWorkshopJob = false, bool wsjAdvancedItemAvailabilityChecking = false, WorksOrder.TypeEnum worksOrderType = WorksOrder.TypeEnum.None)
            {
            return CheckStockAvailability(itemNo, quantity, startDate, endDate, orderRecId, itemIsHire, itemIsAllocated, string.Empty, true, false, false, depotOverride, fromServiceRepair, loading, fromWorkshopJob, wsjAdvancedItemAvailabilityChecking, worksOrderType);
            }

        public CheckStockMobileResult CheckStockAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate,
            string orderRecId, bool itemIsHire, bool itemIsAllocated, string allocationContract, bool returnAvailOffline = true, bool fromDepotTransfer = false, bool depotTransferAllowSerRep = false, bool depotOverride = false, bool fromServiceRepair = false, bool loading = false, bool fromWorkshopJob = false, bool wsjAdvancedItemAvailabilityChecking = false, WorksOrder.TypeEnum worksOrderType = WorksOrder.TypeEnum.None)
            {
            // This default instance is returned when the call fails or jsonResult is null.
            var result = new CheckStockMobileResult();

            // A null allocationContract is sent as an empty string and quantity is converted to
            // decimal. Depot and LoggedInDepot both carry session.Depot. The three UOP override
            // flags come from ElsaRaUserOptionsCorporate.
            CheckStockMobileParameters parameter = new CheckStockMobileParameters() { ItemNo = itemNo, SDate = startDate, EDate = endDate, Qty = (decimal) quantity, RecID = orderRecId, Depot = session.Depot, UserName = session.Userlicence.Username, Allocated = itemIsAllocated, FromHire = itemIsHire, AllocationContract = allocationContract ?? string.Empty, FromDepotTransfer = fromDepotTransfer, DepotTransferAllowSerRep = depotTransferAllowSerRep, LoggedInDepot = session.Depot, UOPCanOverrideNoStock = session.ElsaRaUserOptionsCorporate.UserCanOverrideNoStock, UOPCanOverrideNoHireStock = session.ElsaRaUserOptionsCorporate.UserCanOverrideOverrideNoHireStock, UOPCanOverrideOverBooked = session.ElsaRaUserOptionsCorporate.UserCanOverrideOverBooked, UserLang = session.Userlicence.LanguageId, DepotOverride = depotOverride, FromServiceRepair = fromServiceRepair, Loading = loading, FromWorkshopJob = fromWorkshopJob, WSJAdvancedItemAvailabilityChecking = wsjAdvancedItemAvailabilityChecking, WorksOrderType = worksOrderType };
            JSONResult jsonResult = session.ExecuteTransaction<CheckStockMobileParameters>(TransactionType.CheckStockPrepareToMobileJson, parameter);


            // jsonResult is checked for null before Success is read.
            if (jsonResult != null && jsonResult.Success)
                {
                result = JsonConvert.DeserializeObject<CheckStockMobileResult>(jsonResult.DataString);
                }

            // A null from deserialisation is replaced with a new empty result, so callers never
            // receive null.
            return result ?? new CheckStockMobileResult();
            }
        #endregion

        }
    }

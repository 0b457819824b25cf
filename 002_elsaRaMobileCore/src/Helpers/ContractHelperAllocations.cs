/*
 * Prepares contract lookups and transaction filter parameters for receipt allocation, on top of
 * the shared ContractHelper. GetContractForAllocation runs a contract query through the base
 * GetContract, using the stored ReceiptAllocation group filter and filter search text.
 * GetItemFilterParameter reads the stored filter row for the same menu as a JSON list of strings.
 * SetItemFilterParameter spreads that list by position over a fixed set of item filter parameters
 * on a transaction, and adds seventeen more check parameters for the Corporate product. The
 * session given to the constructor is also handed to the base class and is read for database data
 * and app settings.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using elsaRa.Mobile.AppBusinessServices.ContractFilters;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Helpers;

namespace elsaRa.Mobile.Core.Helpers
{
    public class ContractHelperAllocations : ContractHelper
    {
        /// <summary>
        /// Lets the allocation methods reach DBData and AppSettings; it is the same instance passed
        /// to the base constructor.
        /// </summary>
        private readonly ISession session;

        public ContractHelperAllocations(ISession session, int itemFilterType)
            : base(session, itemFilterType)
        {
            this.session = session;
        }

        /// <summary>
        /// Looks up a contract with the OutsideHire item filter and passes childContracts on
        /// unchanged. The group filter and search text both come from the ReceiptAllocation menu
        /// settings, so changing those settings changes which items come back.
        /// </summary>
        public Contract GetContractForAllocation(string contNo, string childContracts)
        {
            var groupFilter = GetGroupFilterAllocations();

            var searchText = GetFilterSearchText(MenuSource.ReceiptAllocation);

            return GetContract(contNo, ContractItemDataFilter.OutsideHire, null, null, false, SearchForOrderBy.ContractNumber, groupFilter, string.Empty, true, childContracts, false, searchText, true, false);
        }

        private string GetGroupFilterAllocations()
        {
            // Reads the stored filter for the ReceiptAllocation menu from the local database
            // through the shared filter helper.
            return ContractFilterHelper.GetFilterForParameters(session.DBData, MenuSource.ReceiptAllocation);
        }

        public List<string> GetItemFilterParameter()
        {
            // SingleOrDefault yields null when no filter row exists for ReceiptAllocation, and
            // throws if there is more than one.
            var contractFilter = session.DBData.LoadAll<ContractFilter>().SingleOrDefault(a => a.MenuSource == MenuSource.ReceiptAllocation);

            // With no row an empty list is returned, which SetItemFilterParameter treats as having
            // no filter; otherwise GroupFilter must hold a JSON array of strings such as
            // ["a","b"].
            return contractFilter == null ? new List<string>() : JsonConvert.DeserializeObject<List<string>>(contractFilter.GroupFilter);
        }

        /// <summary>
        /// Adds item filter parameters to tran by position: entry 0 is the data filter, entry 1 the
        /// check and entry 2 the fields. For Corporate only, entries 3 to 19 go to ItemFilterCheck2
        /// through ItemFilterCheck18.
        /// </summary>
        public void SetItemFilterParameter(Transaction tran)
        {
            List<string> groupFilter = GetItemFilterParameter();

            // An empty list still adds every key with an empty value, so the transaction carries
            // the same parameter set whether or not a filter is stored.
            if (groupFilter.Count == 0)
            {
                tran.Parameters.Add(ParameterType.ItemDataFilter, string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck, string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterFields, string.Empty);

                // Only the Corporate product sends the extra check parameters; other products send
                // just the first three.
                if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate)
                {
                    tran.Parameters.Add(ParameterType.ItemFilterCheck2, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck3, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck4, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck5, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck6, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck7, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck8, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck9, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck10, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck11, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck12, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck13, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck14, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck15, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck16, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck17, string.Empty);
                    tran.Parameters.Add(ParameterType.ItemFilterCheck18, string.Empty);
                }
                
                // Returning here skips the indexed reads below, where groupFilter[0] would throw
                // on an empty list.
                return;
            }

            tran.Parameters.Add(ParameterType.ItemDataFilter, groupFilter[0]);
            // Missing trailing entries become empty strings: a two-entry list ["f","c"] gives
            // ItemDataFilter f, ItemFilterCheck c and an empty ItemFilterFields.
            tran.Parameters.Add(ParameterType.ItemFilterCheck, groupFilter.Count > 1 ? groupFilter[1] : string.Empty);
            tran.Parameters.Add(ParameterType.ItemFilterFields, groupFilter.Count > 2 ? groupFilter[2] : string.Empty);
          
            // Outside Corporate, entries past index 2 are ignored; entries past index 19 are never
            // sent.
            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate)
            {
                // ItemFilterCheckN reads index N+1. A four-entry list fills ItemFilterCheck2 from
                // index 3 and leaves ItemFilterCheck3 to ItemFilterCheck18 empty.
                tran.Parameters.Add(ParameterType.ItemFilterCheck2, groupFilter.Count > 3 ? groupFilter[3] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck3, groupFilter.Count > 4 ? groupFilter[4] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck4, groupFilter.Count > 5 ? groupFilter[5] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck5, groupFilter.Count > 6 ? groupFilter[6] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck6, groupFilter.Count > 7 ? groupFilter[7] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck7, groupFilter.Count > 8 ? groupFilter[8] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck8, groupFilter.Count > 9 ? groupFilter[9] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck9, groupFilter.Count > 10 ? groupFilter[10] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck10, groupFilter.Count > 11 ? groupFilter[11] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck11, groupFilter.Count > 12 ? groupFilter[12] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck12, groupFilter.Count > 13 ? groupFilter[13] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck13, groupFilter.Count > 14 ? groupFilter[14] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck14, groupFilter.Count > 15 ? groupFilter[15] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck15, groupFilter.Count > 16 ? groupFilter[16] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck16, groupFilter.Count > 17 ? groupFilter[17] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck17, groupFilter.Count > 18 ? groupFilter[18] : string.Empty);
                tran.Parameters.Add(ParameterType.ItemFilterCheck18, groupFilter.Count > 19 ? groupFilter[19] : string.Empty);
            }
        }
    }
}

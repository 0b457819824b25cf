/*
 * Finds the contracts on which a given item appears, optionally limited to one customer account.
 * The item number is fixed when the helper is built. Each search goes to the server when online,
 * or to the local ContractItem and Contract tables otherwise. Either path yields a list, never
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.AppBusinessServices.Extensions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class ContractSearchHelper
    {
        private readonly IAppServices session;
        /// <summary>
        /// Every search is limited to this item, and the constructor rejects null.
        /// </summary>
        private readonly string itemNo;

        public ContractSearchHelper(IAppServices session, string itemNo)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.itemNo = itemNo ?? throw new ArgumentNullException(nameof(itemNo));
        }

        /// <summary>
        /// An empty acct, which is the default, means no account filter offline. Online, acct is
        /// passed to the server as given.
        /// </summary>
        public List<GetStockItemContractDetailsResult> Search(string searchText, string acct = "")
        {
            if (!session.Online)
            {
                return SearchOffline(searchText, itemNo, acct);
            }

            return SearchOnline(searchText, itemNo, acct);
        }


        /// <summary>
        /// A failed transaction, a null DataString or JSON that deserialises to null all give an
        /// empty list.
        /// </summary>
        private List<GetStockItemContractDetailsResult> SearchOnline(string searchText, string itemNo, string acct)
        {
            List<GetStockItemContractDetailsResult> data = null;
            var transParams = new GetDamageContractsParameters { ItemNumber = itemNo, SearchText = searchText, Acct = acct };

            var tranResult = session.ExecuteTransaction(TransactionType.TRANS_GET_CONTRACT_DAMAGE, transParams);

            if (tranResult.Success && tranResult.DataString != null)
            {
                data = JsonConvert.DeserializeObject<List<GetStockItemContractDetailsResult>>(tranResult.DataString);
            }

            return data ?? new List<GetStockItemContractDetailsResult>();
        }

        /// <summary>
        /// Starts from the contract item rows for this item whose contract number contains the
        /// search text, then looks up each row's contract. Only Active or Scheduled contracts
        /// count, and when acct is given the contract's account must also match. Rows without such
        /// a contract are dropped. One result is added per contract item row, so an item listed on
        /// one contract several times yields several entries.
        /// </summary>
        private List<GetStockItemContractDetailsResult> SearchOffline(string searchText, string itemNo, string acct)
        {
            List<GetStockItemContractDetailsResult> data = new List<GetStockItemContractDetailsResult>();
            var customerOnContracts = session.DBData.GetTable<ContractItem>().Where(a => a.ItemNo == itemNo && a.ContNo.Contains(searchText));

            foreach (var item in customerOnContracts)
            {

                Contract contract = null;
                
                contract= string.IsNullOrEmpty(acct)
                    ? session.DBData.GetTable<Contract>().Where(a => a.ContNo == item.ContNo && (a.Status == ContractStatuses.Active || a.Status == ContractStatuses.Scheduled)).FirstOrDefault()
                    : session.DBData.GetTable<Contract>().Where(a => a.ContNo == item.ContNo && a.Acct == acct && (a.Status == ContractStatuses.Active || a.Status == ContractStatuses.Scheduled)).FirstOrDefault();
                
                if(contract != null)
                {
                    // Contract number and item RECID come from the contract item row, and the
                    // delivery address and account come from the contract.
                    data.Add(new GetStockItemContractDetailsResult
                    {
                        ContNo = item.ContNo,
                        ContItemRecId = item.InspRECID,
                        DelAddress1 = contract.DelAddress1,
                        DelAddress2 = contract.DelAddress2,
                        DelAddress3 = contract.DelAddress3,
                        DelAddress4 = contract.DelAddress4,
                        DelPostcode = contract.DelPostcode,
                        Acct = contract.Acct,
                        AcctName = contract.AcctName
                    });
                }
            }
            
            return data;
        }
    }
}

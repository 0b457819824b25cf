/*
 * Searches contracts by number for damage credits. It uses the server when the session is online
 * and the local Contract table otherwise. Both paths return a list that is empty rather than null
 * when nothing matches or the server call fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.AppBusinessServices.Extensions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class ContractNumberSearchHelper
    {
        private readonly IAppServices session;

        public ContractNumberSearchHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// The online flag is read on every call, so one helper follows the session as it goes
        /// online or offline.
        /// </summary>
        public List<ContractDetailSearchResults> Search(string searchText)
        {
            if (!session.Online)
            {
                return this.SearchOffline(searchText);
            }

            return this.SearchOnline(searchText);
        }

        /// <summary>
        /// A failed transaction, a null DataString or JSON that deserialises to null all end in an
        /// empty list.
        /// </summary>
        private List<ContractDetailSearchResults> SearchOnline(string searchText)
        {
            List<ContractDetailSearchResults> data = null;
            var transParams = new TextSearchParameter { SearchText = searchText };
            var tranResult = this.session.ExecuteTransaction(TransactionType.TRANS_GET_CONTRACTS_FOR_DAMAGE_CREDIT, transParams);

            if (tranResult.Success && tranResult.DataString != null)
            {
                data = JsonConvert.DeserializeObject<List<ContractDetailSearchResults>>(tranResult.DataString);
            }

            return data ?? new List<ContractDetailSearchResults>();
        }

        /// <summary>
        /// Offline matching is a substring test on ContNo only. Details joins account and account
        /// name with a dash, with each null replaced by an empty string. For example, Acct "A1"
        /// with a null AcctName gives "A1-". Details2 carries the contract status.
        /// </summary>
        private List<ContractDetailSearchResults> SearchOffline(string searchText)
        {
            return this.session.DBData.GetTable<Contract>()
                .Where(a => a.ContNo.Contains(searchText))
                .Select(a => new ContractDetailSearchResults()
                {
                    ContNo = a.ContNo,
                    Details =  $"{a.Acct ?? string.Empty}-{a.AcctName ?? string.Empty}",
                    Details2 = a.Status,
                    AcctNo = a.Acct ?? string.Empty,
                    AcctName = a.AcctName ?? string.Empty
                })
                .ToList();
        }
    }
}

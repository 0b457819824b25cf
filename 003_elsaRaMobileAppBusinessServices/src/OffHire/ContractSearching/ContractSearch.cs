/*
 * Turns a typed or scanned search value into a contract number, then loads that contract into the
 * off-hire state. SearchForContract first resolves the number. When the session is online it uses
 * a GetClosedContractByPOD transaction, and when offline it reads the local tables. It then asks
 * the contract helper for the Contract and rejects completed or aborted ones. Finally it fills the
 * state and passes the contract to the loadItems callback.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System;
using System.Data;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.ContractSearching
{
    public class ContractSearch : SearchForOffHireBase
    {
        /// <summary>
        /// Supplies the Contract object once a number is resolved; a null helper fails
        /// construction.
        /// </summary>
        private IContractHelperOffHire contractHelper;
        /// <summary>
        /// Callback that receives the found contract with true once the state is filled; it is not
        /// null-checked here.
        /// </summary>
        private Action<Contract, bool> loadItems;
        /// <summary>
        /// Runs the online lookup transaction; required like contractHelper.
        /// </summary>
        private readonly ITransactionExecutor _transactionExecutor; 
        
        public ContractSearch(IAppServices session, Action<Contract, bool> loadItems,
            OffhireTypeEnum offHireType, IContractHelperOffHire contractHelper, ITransactionExecutor transactionExecutor)
            : base(session, offHireType)
        {
            this.contractHelper = contractHelper ?? throw new NullReferenceException(nameof(contractHelper));
            this.loadItems = loadItems;
            _transactionExecutor = transactionExecutor ?? throw new NullReferenceException(nameof(transactionExecutor));
        }

        public override ContractSearchResultEnum.ContractSearchResult SearchForContract(string searchText, ContractOffHireState state, bool filterByParent)
        {

            // The number may be null or empty when nothing matched; ProcessContract still hands it
            // to the helper together with the raw search text.
            var contNo = GetOffhireContNo(searchText);

            return ProcessContract(contNo, searchText, state, filterByParent);
        }

        private ContractSearchResultEnum.ContractSearchResult ProcessContract(string contNo, string searchText, ContractOffHireState state, bool filterByParent)
        {
            Contract contract = null;

            // Blank or whitespace-only text skips the helper and ends as ContractNotFound.
            // GetOffhireContNo checks only IsNullOrEmpty, so whitespace-only text is still looked
            // up before being discarded here.
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                // The two branches differ only in the last argument, which carries filterByParent.
                if (filterByParent)
                {
                    contract = contractHelper.GetContract(contNo, offHireType, searchText, true);
                }
                else
                {
                    contract = contractHelper.GetContract(contNo, offHireType, searchText, false);
                }
            }
            
            if (contract != null)
            {
                var checkValidContract = CheckValidContract(contract);

                // Complete and aborted contracts return before the state is touched, so a rejected
                // search leaves the previous state as it was.
                if (checkValidContract != ContractSearchResultEnum.ContractSearchResult.ContractValid)
                   { return checkValidContract; }

                // StartDate records the local clock at the moment the contract is accepted.
                state.StartDate = DateTime.Now;
                state.Contract = contract;
                state.ContNo = contract.ContNo;
                state.State = ContractOffHireState.FormState.Offhire;

                // For both collection-note types the search text is the document number and must
                // parse as a long. long.Parse throws FormatException otherwise: "12345" gives
                // 12345, while "C12345" throws.
                if (offHireType == OffhireTypeEnum.CollectionNoteScan || offHireType == OffhireTypeEnum.ScannedCollectionNote)
                {
                    state.ChecklistPODNo = long.Parse(searchText);
                }

                loadItems(contract, true);

                // Only CollectionNoteScan also sets PODNo, and it does so after loadItems has run;
                // ScannedCollectionNote sets only ChecklistPODNo.
                if (offHireType == OffhireTypeEnum.CollectionNoteScan)
                {
                    state.PODNo = long.Parse(searchText);
                }
                

                // Callers see ContractLoaded on success; in this class ContractValid only serves
                // as CheckValidContract's pass value.
                return ContractSearchResultEnum.ContractSearchResult.ContractLoaded;
            }

            return ContractSearchResultEnum.ContractSearchResult.ContractNotFound;
        }

        private string GetOffhireContNo(string searchText)
        {
            var tempContNo = string.Empty;

            // Null or empty text yields string.Empty, while the online and offline lookups yield
            // null when nothing matches.
            if (!string.IsNullOrEmpty(searchText))
            {
                // The session's Online flag chooses between the server transaction and the local
                // database tables.
                if (session.Online)
                {
                    tempContNo = GetOffhireContNoOnline(searchText);
                }
                else
                {
                    tempContNo = GetOffhireContNoOffline(searchText);
                }
            }

            return tempContNo;
        }

        private string GetOffhireContNoOnline(string searchText, OffhireTypeEnum offHireType)
        {
            string contNo = null;

            Transaction transaction = new Transaction(TransactionType.GetClosedContractByPOD);
            transaction.Parameters.Add(ParameterType.StartDate, searchText);

            ElsaRaTranResult result = _transactionExecutor.ExecuteTransaction(transaction);

            if (result.Success)
            {
                foreach (DataRow dataRow in result.Data.Tables[0].Rows)
                {
                    string docNo = string.Empty;

                    switch (offHireType)
                    {
                        case OffhireTypeEnum.CollectionNoteScan: docNo = dataRow["DocNo#4"].ToString(); break;
                        case OffhireTypeEnum.ScannedCollectionNote: docNo = dataRow["DocNo#5"].ToString(); break;
                        default: docNo = dataRow["ContNo"].ToString(); break;
                    }

                    if (docNo.Equals(searchText, StringComparison.InvariantCultureIgnoreCase))
                    {
                        contNo = dataRow["ContNo"].ToString();
                        break;
                    }
                }
            }

            return contNo;
        }

        private string GetOffhireContNoOffline(string searchText)
        {
            string result = null;

            // Each type matches a different field. Contract matches ContNo, CollectionNoteScan
            // matches a ContractItem's DocNo4, and ScannedCollectionNote matches its DocNo5. Any
            // other type returns null.
            if(offHireType == OffhireTypeEnum.Contract)
            {
                result = GetOffhireContNoOfflineContract(searchText, result);
            }
            else if(offHireType == OffhireTypeEnum.CollectionNoteScan)
            {
                result = GetOffhireContNoOfflineCollection(searchText, result);
            }
            else if (offHireType == OffhireTypeEnum.ScannedCollectionNote)
            {
                result = GetOffhireContNoOfflineOHNC(searchText, result);
            }

            return result;
        }

        private string GetOffhireContNoOfflineOHNC(string searchText, string result)
        {
            // Text that does not parse as a long, such as "ABC", skips the query, and the incoming
            // result (null from the caller) comes back unchanged. The first ContractItem whose
            // DocNo5 equals the number supplies the ContNo.
            if (long.TryParse(searchText, out long ohncNo))
            {
                var contractItem = session.DBData.GetTable<ContractItem>().Where(x => x.DocNo5 == ohncNo).FirstOrDefault();

                if (contractItem != null)
                {
                    result = contractItem.ContNo;
                }
            }

            return result;
        }

        private string GetOffhireContNoOfflineCollection(string searchText, string result)
        {
            // Same pattern as the DocNo5 lookup, keyed on DocNo4. Non-numeric text returns the
            // incoming result unchanged.
            if (long.TryParse(searchText, out long collectionNo))
            {
                var contractItem = session.DBData.GetTable<ContractItem>().Where(x => x.DocNo4 == collectionNo).FirstOrDefault();

                if (contractItem != null)
                {
                    result = contractItem.ContNo;
                }
            }

            return result;
        }
        private string GetOffhireContNoOfflineContract(string searchText, string result)
        {
            // Matches the whole search text against ContNo in the local Contract table. It returns
            // the stored ContNo, or the incoming result when there is no row.
            var contract = session.DBData.GetTable<Contract>().Where(x => x.ContNo == searchText).FirstOrDefault();

            if (contract != null)
            {
                result = contract.ContNo;
            }

            return result;
        }

        /// <summary>
        /// Sends the search text as the transaction's parameter and scans only the first returned
        /// table. A failed transaction or no matching row gives null.
        /// </summary>
        private string GetOffhireContNoOnline(string searchText)
        {
            string contNo = null;

            Transaction transaction = new Transaction(TransactionType.GetClosedContractByPOD);
            transaction.Parameters.Add(ParameterType.StartDate, searchText);

            ElsaRaTranResult result = _transactionExecutor.ExecuteTransaction(transaction);

            if (result.Success)
            {
                foreach (DataRow dataRow in result.Data.Tables[0].Rows)
                {
                    string docNo = string.Empty;

                    // The compared column depends on the off-hire type: DocNo#4 for
                    // CollectionNoteScan, DocNo#5 for ScannedCollectionNote, and ContNo otherwise.
                    switch (offHireType)
                    {
                        case OffhireTypeEnum.CollectionNoteScan: docNo = dataRow["DocNo#4"].ToString(); break;
                        case OffhireTypeEnum.ScannedCollectionNote: docNo = dataRow["DocNo#5"].ToString(); break;
                        default: docNo = dataRow["ContNo"].ToString(); break;
                    }

                    // The comparison ignores case, and the first matching row wins. For example,
                    // "ab12" matches a DocNo#4 of "AB12" and returns that row's ContNo.
                    if (docNo.Equals(searchText, StringComparison.InvariantCultureIgnoreCase))
                    {
                        contNo = dataRow["ContNo"].ToString();
                        break;
                    }
                }
            }

            return contNo;
        }

        /// <summary>
        /// Complete is checked before ContractAbort; every other status counts as valid.
        /// </summary>
        private ContractSearchResultEnum.ContractSearchResult CheckValidContract(Contract contract)
        {
            if (contract.Status == Contract.StatusEnum.Complete)
            {
                return ContractSearchResultEnum.ContractSearchResult.ContractComplete;
            }

            if (contract.Status == Contract.StatusEnum.ContractAbort)
            {
                return ContractSearchResultEnum.ContractSearchResult.ContractAbandoned;
            }

            return ContractSearchResultEnum.ContractSearchResult.ContractValid;
        }
    }
}

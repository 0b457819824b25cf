/*
 * Finds a project contract for off-hire and loads it along with selected child contracts. The
 * helper resolves the search text against the childContracts list, honouring filterByParent. On a
 * hit the state is filled and the found contract is loaded through loadItems with true. Each child
 * the helper returns that is listed in childContracts and is not the found contract itself is then
 * loaded with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire.ContractOffHireState;

using elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.ContractSearching
{
    public class ProjectContractSearch : SearchForOffHireBase
    {
        /// <summary>
        /// Contract numbers allowed to load as children; List.Contains matches them by exact string
        /// equality.
        /// </summary>
        List<string> childContracts; 
        private Action<Contract, bool> loadItems;
        private IContractHelperOffHire contractHelper;

        public ProjectContractSearch(IAppServices session, Action<Contract, bool> loadItems,
            OffhireTypeEnum offHireType, List<string> childContracts, IContractHelperOffHire contractHelper)
            : base(session, offHireType)
        {
            this.loadItems = loadItems;
            this.contractHelper = contractHelper ?? throw new NullReferenceException(nameof(contractHelper));
            this.childContracts = childContracts;
        }

        public override ContractSearchResultEnum.ContractSearchResult SearchForContract(string searchText, ContractOffHireState state, bool filterByParent)
        {
            Contract contract = null;

            // Only null or empty text returns at once, so whitespace-only text reaches the helper.
            // Unlike ContractSearch, this path checks no status and sets no StartDate.
            if (string.IsNullOrEmpty(searchText))
            {
                return ContractSearchResultEnum.ContractSearchResult.ContractNotFound;
            }

            contract = contractHelper.GetContractForOffhire(searchText, childContracts, filterByParent);

            if (contract != null)
            {
                state.Contract = contract;
                state.ContNo = contract.ContNo;
                state.State = ContractOffHireState.FormState.Offhire;

                loadItems(contract, true);

                var children = contractHelper.LoadChildContracts(contract);

                foreach (var child in children)
                {
                    // Excluding the parent's own number keeps it from loading twice. For example,
                    // with childContracts ["A","B"], found contract "A" and children A, B and C,
                    // only B is loaded, with false.
                    if (child.ContNo != contract.ContNo && childContracts.Contains(child.ContNo))
                    {
                        loadItems(child, false);
                    }
                }
                
                return ContractSearchResultEnum.ContractSearchResult.ContractLoaded;
            }

            return ContractSearchResultEnum.ContractSearchResult.ContractNotFound;
        }
    }
}

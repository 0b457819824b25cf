/*
 * Carries the result of a contract search: whether a contract was found, and whether it can be
 * allocated, with a reason when it cannot. Validity is worked out once in the constructor. A null
 * contract skips the check, leaving AllocationValid false and AllocationInvalidReason null.
 */
using System;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.Core.Allocation.EventArgClasses
{
    /// <summary>
    /// Provides data for a specific event in a page or a fragment
    /// </summary>
    public class ContractSearchEventArgs : EventArgs
    {
        public ContractSearchEventArgs(bool contractFound, Contract contract)
        {
            this.ContractFound = contractFound;

            if (contract != null)
            {
                this.AllocationValid = this.CheckContractIsValid(contract);
            }
        }

        public bool ContractFound { get; private set; }
        public bool AllocationValid { get; private set; }
        public string AllocationInvalidReason { get; private set; }

        private bool CheckContractIsValid(Contract contract)
        {
            // Completed and Cancelled contracts are rejected first, and the reason text fills the
            // resource template with the contract's status name.
            if (contract.Status == Contract.StatusEnum.Completed || contract.Status == Contract.StatusEnum.Cancelled)
            {
                this.AllocationInvalidReason = String.Format(Strings.ThisContractIsStatus, CommonStringLocator.StatusName(contract));
                return false;
            }
            else
            {
                var groupTypes = false;

                // The contract is valid only if at least one line is an XH or ElsaRa sale group.
                // A contract with no items is therefore invalid.
                foreach (ContractItem contractItem in contract.Items)
                {
                    if (contractItem.Type == ContractItem.TypeEnum.XhsaleGroup || contractItem.Type == ContractItem.TypeEnum.ElsaRaSaleGroup)
                    {
                        groupTypes = true;
                        // One sale-group line is enough, so the scan stops at the first match.
                        break;
                    }
                }

                if (!groupTypes)
                {
                    // The generic no-group-items message is filled with the word for contract, so
                    // the same resource can serve other entity types.
                    this.AllocationInvalidReason = String.Format(Strings.EntityContainsNoGroupItems, Strings.Contract);
                    return false;
                }
            }

            return true;
        }
    }
}

/*
 * Loads the allocation list items for a contract, its child contracts and the packing mode.
 */
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces
{
    public interface IAllocationsLoaderHelper
    {
        List<ContractPrepListItem> LoadAllocationItems(string contNo, string childContracts, bool packingMode, string pushMessageRecId);
    }
}

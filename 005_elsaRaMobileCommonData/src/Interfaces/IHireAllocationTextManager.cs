/*
 * Supplies display strings for hire allocation. Every member returns a string and takes no
 * arguments, except GetContractStatusName, which takes a Contract. Implementations can change the
 * wording without changing callers.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.CommonData.Interfaces
{
    public interface IHireAllocationTextManager
    {
        string GetQuantityMustBeNumeric();
        string GetQuantityIsMoreThanOutstanding();
        string GetQuantityMustBeAboveZero();
        string GetInsufficientStock();
        string GetItemAlreadyOnContract();
        string GetNoItemsForGroup();
        string GetBay();
        string GetUnavailableItemPleaseResolve();
        string GetAllocationIdentifyItem();
        string GetAllocating();
        string GetThisContractIsStatus();
        string GetContractStatusName(Contract contract);
        string GetContractRefreshTitle();
        string GetContractRefreshMessage();
        string GetTextItemDesc();
        string GetErrorReplacingItemMessage();
        string GetReplaceItems();
        string GetWrongParameterSet();
    }
}

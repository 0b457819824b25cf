/*
 * Gives the hire allocation and packing screens their message text. Every method except one
 * returns a fixed entry from the Strings resources. GetContractStatusName instead returns the
 * contract's own status name. Neither the session nor the context affects the result.
 */
using Android.Content;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.Core.Helpers
{
    /// <summary>
    /// User-facing text of the hire allocation and hire packing screens.
    /// </summary>
    public class HireAllocationTextManager : IHireAllocationTextManager
    {
        /// <summary>
        /// Both arguments are discarded; nothing is stored, so every method's result is independent
        /// of them.
        /// </summary>
        public HireAllocationTextManager(Session session, Context context)
        {
        }

        public string GetQuantityMustBeNumeric() => Strings.QuantityMustBeNumeric;
        public string GetQuantityIsMoreThanOutstanding() => Strings.QuantityIsMoreThanOutstanding;
        public string GetQuantityMustBeAboveZero() => Strings.QuantityMustBeAboveZero;
        public string GetInsufficientStock() => Strings.InsufficientStock;
        public string GetItemAlreadyOnContract() => Strings.ItemAlreadyOnContract;
        public string GetNoItemsForGroup() => Strings.NoItemsForGroup;
        public string GetBay() => Strings.Bay;
        public string GetUnavailableItemPleaseResolve() => Strings.UnavailableItemPleaseResolve;
        public string GetAllocationIdentifyItem() => Strings.AllocationIdentifyItem;
        public string GetAllocating() => Strings.Allocating;
        public string GetThisContractIsStatus() => Strings.ThisContractIsStatus;
        /// <summary>
        /// This is the only member whose text depends on its input. The text comes from the
        /// contract's StatusName, not from the resources.
        /// </summary>
        public string GetContractStatusName(Contract contract) => contract.StatusName();
        public string GetContractRefreshTitle() => Strings.ContractRefreshTitle;
        public string GetContractRefreshMessage() => Strings.ContractRefreshMessage;
        public string GetTextItemDesc() => Strings.TextItemDesc;
        public string GetErrorReplacingItemMessage() => Strings.ErrorReplacingItemMessage;
        public string GetReplaceItems() => Strings.ReplaceItems;
        public string GetWrongParameterSet() => Strings.WrongParameterSet;
    }
}

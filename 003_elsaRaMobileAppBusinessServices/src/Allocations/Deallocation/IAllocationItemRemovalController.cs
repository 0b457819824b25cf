using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Deallocation
{
    /// <summary>
    /// Contract for removing items from a contract; the outcome is reported through the events
    /// below.
    /// </summary>
    public interface IAllocationItemRemovalController : IContractItemSearch
    {
        event EventHandler<EventArgs> ItemRemoved;
        event EventHandler<EventArgs> ItemFound;
        /// <summary>
        /// Raised when the requested quantity is higher than the quantity on the contract.
        /// </summary>
        event EventHandler<QuantityToHighEventArgs> QtyHigherThanOnContMessage;
        event EventHandler<EventArgs> ItemNotFoundOnContract;
        event EventHandler<RemovalStateUpdateEventArgs> StateUpdated;

        bool FinalItem { get; set; }
        /// <summary>
        /// Attempt to remove item.
        /// </summary>
        /// <returns>False on all non fatal errors either with messages or not..</returns>
        bool RemoveItem();

        /// <summary>
        /// Notify controller app view state has been restored so it can call any overriden handlers
        /// e.g. for re-adding fragments from bundle.
        /// </summary>
        void RefreshViewState();
        /// <summary>
        /// Sets whether accessories are removed together with the parent item.
        /// </summary>
        void UpdateRemoveAccesories(bool newValue);
        void UpdateQuantity(double newValue);
        void ClearContItem();
    }
}

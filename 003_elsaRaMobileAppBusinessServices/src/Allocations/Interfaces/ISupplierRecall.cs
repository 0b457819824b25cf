/*
 * Declares SupplierRecallsFound, which AddItemControllerCorporate raises with its recall postback.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface ISupplierRecall
    {
        event EventHandler<SupplierRecallsFoundEventArgs> SupplierRecallsFound;
    }
}

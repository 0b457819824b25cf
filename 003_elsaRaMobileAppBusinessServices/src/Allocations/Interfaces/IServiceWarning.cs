/*
 * Declares the same five service events as IAllocationServiceableItemController, with the same
 * argument types, for book-in, warnings and country-level service due.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IServiceWarning
    {
        event EventHandler<AllocationItemServiceNeededEventArgs> BookIntoService;
        event EventHandler<AllocationItemServiceWarningEventArgs> ProcessServiceWarnings;
        event EventHandler<AllocationItemServiceDueWarningEventArgs> ServiceDueWarning;
        event EventHandler<AllocationItemServiceDueWarningEventArgs> CountryLevelServiceDueWarning;
        event EventHandler<AllocationItemServiceDueWarningEventArgs> BookCountryLevelIntoService;
    }
}

/*
 * Declares the service-related events for allocation: book into service, service warnings, and
 * service-due warnings or bookings at country level.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.CommonData.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IAllocationServiceableItemController
    {
        event EventHandler<AllocationItemServiceNeededEventArgs> BookIntoService;
        event EventHandler<AllocationItemServiceWarningEventArgs> ProcessServiceWarnings;
        event EventHandler<AllocationItemServiceDueWarningEventArgs> ServiceDueWarning;
        event EventHandler<AllocationItemServiceDueWarningEventArgs> CountryLevelServiceDueWarning;
        event EventHandler<AllocationItemServiceDueWarningEventArgs> BookCountryLevelIntoService;
    }
}

/*
 * Declares book-in texts as read-only properties rather than methods.
 */
namespace elsaRa.Mobile.AppBusinessServices.ServiceModule;

public interface IBookInTextManager
{
    string ItemAlreadyInServiceOrRepair { get; }

    string None { get; }
    string ServicePeriod { get; }
    string InService { get; }
    string BookInTitle { get; }
    string ItemInOtherDepotProceed { get; }
}

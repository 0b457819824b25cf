/*
 * Declares labels for quantity, depot and test, and status texts for service, repair and their
 * on-site forms.
 */
namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;

public interface IServiceRepairSearchTextManager
{
    string Quantity();
    string InService();
    string InRepair();
    string Depot();
    string Test();
    string InOnSiteRepair();
    string InOnSiteService();
}

/*
 * Declares display texts for hire and sales estimates, contracts and orders.
 */
namespace elsaRa.Mobile.AppBusinessServices.Project;

public interface IProjectGroupTextManager
{
    string HireEstimate();
    string HireContract();
    string SalesEstimate();
    string SalesOrder();
}

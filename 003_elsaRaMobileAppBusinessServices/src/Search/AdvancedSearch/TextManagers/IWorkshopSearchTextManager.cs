/*
 * Declares labels for job, status and estimate, plus one text for each workshop job status, from
 * entered through the waiting stages to complete or abandoned.
 */
namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;

public interface IWorkshopSearchTextManager
{
    string Job();
    string Status();
    string Estimate();
    string Entered();
    string Authorised();
    string WaitingParts();
    string WorkInProgress();
    string WaitingReturn();
    string WaitingPricing();
    string WaitingInvoice();
    string Complete();
    string Abandoned();
}

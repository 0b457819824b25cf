/*
 * Runs a job manager search by delegating to a helper built on the shared session, then raises the
 * base class completion event.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Search
{
    public class JobManagerSearchController : AppServicesSearchControllerBase<JobManagerSearchResult>
    {
        private readonly JobManagerHelper searchHelper;

        public JobManagerSearchController(IAppServices session) : base(session)
        {
            searchHelper = new JobManagerHelper(session);
        }

        public override void Search(string searchText)
        {
            // The helper's list replaces Results before any handler is notified.
            Results = searchHelper.Search(searchText);
            RaiseSearchComplete();
        }
    }
}

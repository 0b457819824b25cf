/*
 * Runs a depot transfer search. The constructor builds one allocation search helper from the
 * session, and each Search call reuses that helper.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers
{
    public class DepotTransferSearchController : AppServicesSearchControllerBase<DepotTransferSearchResult>
    {
        private readonly DepotTransferAllocationSearchHelperBase searchHelper;

        public DepotTransferSearchController(IAppServices session) : base(session)
        {
            searchHelper = new DepotTransferAllocationSearchHelperBase(session);
        }

        public override void Search(string searchText)
        {
            // Results is set before RaiseSearchComplete so that listeners read the new list. The
            // search is limited to the session's current depot.
            Results = searchHelper.SearchForDepotTransfers(searchText, session.Depot);
            RaiseSearchComplete();
        }
    }
}

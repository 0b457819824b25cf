/*
 * Runs a contract number search through a helper built on the shared session, then publishes the
 * outcome through the base class completion event.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Search
{
    public class ContractNumberSearchController : AppServicesSearchControllerBase<ContractDetailSearchResults>
    {
        private readonly ContractNumberSearchHelper searchHelper;

        public ContractNumberSearchController(IAppServices session) : base(session)
        {
            searchHelper = new ContractNumberSearchHelper(session);
        }

        public override void Search(string searchText)
        {
            // Results is replaced before the event fires, so handlers read the new list.
            Results = searchHelper.Search(searchText);
            RaiseSearchComplete();
        }
    }
}

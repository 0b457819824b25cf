/*
 * Runs a customer search through a helper created from the shared session, then signals listeners
 * through the base class completion event.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Search
{
    public class CustomerSearchController : AppServicesSearchControllerBase<CustomerSearchResult>
    {
        private readonly CustomerSearchHelper searchHelper;

        public CustomerSearchController(IAppServices session) : base(session)
        {
            searchHelper = new CustomerSearchHelper(session);
        }

        public override void Search(string searchText)
        {
            // Results is assigned first, so SearchComplete handlers see this search's output.
            Results = searchHelper.Search(searchText);
            RaiseSearchComplete();
        }
    }
}

/*
 * Runs test code searches by passing the text to TestSearchHelper, replacing Results with the list
 * it returns and then raising SearchComplete. Unlike the item search controllers, this class
 * itself has no online or offline branch.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office
{
    public class TestSelectionController : AppServicesSearchControllerBase<TestCodeSearchResult>
    {
        private readonly TestSearchHelper searchHelper;

        public TestSelectionController(IAppServices session) : base(session)
        {
            searchHelper = new TestSearchHelper(session);
        }

        public override void Search(string searchText)
        {
            Results = searchHelper.Search(searchText);
            RaiseSearchComplete();
        }
    }


}

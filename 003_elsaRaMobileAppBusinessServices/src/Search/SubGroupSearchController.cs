/*
 * Searches sub groups through a helper built on the shared session, passing a customer-only flag
 * that is fixed when the controller is created.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Search
{
    public class SubGroupSearchController : AppServicesSearchControllerBase<SubGroupSearchResult>
    {
        private readonly SubGroupSearchHelper subGroupSearchHelper;
        private readonly bool customerOnly;
        public SubGroupSearchController(IAppServices session, bool customerOnly) : base(session)
        {
            subGroupSearchHelper = new SubGroupSearchHelper(session);
            this.customerOnly = customerOnly;
        }

        /// <summary>
        /// Every search uses the same customerOnly value, so changing it needs a new controller.
        /// Results is set before SearchComplete fires.
        /// </summary>
        public override void Search(string searchText)
        {
            Results = subGroupSearchHelper.GetSubGroups(searchText, customerOnly);
            RaiseSearchComplete();
        }
    }
}

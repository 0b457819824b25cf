/*
 * Looks up damage codes for a search screen by handing the typed text to a damage-code helper,
 * then replacing Results and raising the base class completion event.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;

namespace elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration
{
    public class DamageCodeSearchController : AppServicesSearchControllerBase<DamageCodeResult>
    {
        private readonly DamageCodeSearchHelper searchHelper;

        public DamageCodeSearchController(IAppServices session) : base(session)
        {
            this.searchHelper = new DamageCodeSearchHelper(session);
        }

        /// <summary>
        /// An empty item number is turned into null, so the helper gets the same argument as from
        /// the single-argument overload below.
        /// </summary>
        public override void Search(string searchText, string itemNo = null)
        {
            this.Results = this.searchHelper.Search(searchText, string.IsNullOrEmpty(itemNo) ? null : itemNo);
            this.RaiseSearchComplete();
        }

        public override void Search(string searchText)
        {
            this.Results = this.searchHelper.Search(searchText, null);
            this.RaiseSearchComplete();
        }
    }
}

/*
 * Runs contract lookups for one stock item on behalf of a search screen. The item number is fixed
 * when the helper is built. Each search passes the stored account number to the helper alongside
 * the typed text. Results is then replaced, and completion is announced through the base class.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;

namespace elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration
{
    public class ContractSearchController : AppServicesSearchControllerBase<GetStockItemContractDetailsResult>
    {
        private readonly ContractSearchHelper searchHelper;
        private string itemNo;
        private string acctNo;

        public ContractSearchController(IAppServices session, string itemNumber, string acctNumber = "") : base(session)
        {
            this.itemNo = itemNumber ?? throw new ArgumentNullException(nameof(itemNumber));
            // Only null is rejected, so the empty default reaches the helper as an empty string on
            // every search.
            this.acctNo = acctNumber ?? throw new ArgumentNullException(nameof(acctNumber));
            this.searchHelper = new ContractSearchHelper(session, this.itemNo);
        }

        public override void Search(string searchText)
        {
            this.Results = this.searchHelper.Search(searchText, this.acctNo);
            this.RaiseSearchComplete();
        }
    }
}

/*
 * Common base for off-hire contract searches. It holds the app session and off-hire type for
 * subclasses, which implement SearchForContract to resolve search text, fill the given
 * ContractOffHireState and report a ContractSearchResult.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.AppBusinessServices.OffHire.ContractSearching.ContractSearchResultEnum;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.ContractSearching
{
    public abstract class SearchForOffHireBase
    {
        protected IAppServices session;
        protected OffhireTypeEnum offHireType;

        public SearchForOffHireBase(IAppServices session, OffhireTypeEnum offHireType)
        {
            this.session = session;
            this.offHireType = offHireType;

            
        }

        /// <summary>
        /// In both shown subclasses the state's Contract, ContNo and State are set only when a
        /// contract is loaded.
        /// </summary>
        public abstract ContractSearchResult SearchForContract(string searchText, ContractOffHireState state, bool filterByParent);
        
    }
}

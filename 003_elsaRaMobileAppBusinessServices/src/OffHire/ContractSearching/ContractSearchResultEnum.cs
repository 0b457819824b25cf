/*
 * Result codes of a contract search; ContractSearch uses ContractValid as an internal pass check
 * and ContractLoaded for success.
 */
namespace elsaRa.Mobile.AppBusinessServices.OffHire.ContractSearching
{
    public class ContractSearchResultEnum
    {
        public enum ContractSearchResult
        {
            ContractNotFound,
            ContractAbandoned,
            ContractComplete,
            ContracthasNoItems,
            ContractValid,
            ContractLoaded,
            Offline
        }
    }
}

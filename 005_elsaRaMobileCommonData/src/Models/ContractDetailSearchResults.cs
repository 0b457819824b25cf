/*
 * A summary row for a contract search holding the number, the account and a Details text. Details2
 * is typed as Contract.StatusEnum rather than text, and the strings default to empty.
 */
using elsaRa.Mobile.CommonData.Interfaces;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ContractDetailSearchResults
    {
        public string ContNo { get; set; } = string.Empty;

        public string Details { get; set; } = string.Empty;

        public Contract.StatusEnum Details2 { get; set; }

        public string AcctNo { get; set; } = string.Empty;

        public string AcctName { get; set; } = string.Empty;
    }
}

/*
 * Contract and account details with a list of email recipients and an email status. AddressesTo
 * starts as an empty list, and Status starts as NotSent, the enum's zero value.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    public class JMCollectionNoteContract : ModelBase
    {
        public string ContractNo { get; set; }
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public List<string> AddressesTo { get; set; } = new List<string>();
        public string MobileRecid { get; set; }
        public EmailStatus Status { get; set; }

        public enum EmailStatus
        {
            NotSent,
            Sent
        }
    }
}

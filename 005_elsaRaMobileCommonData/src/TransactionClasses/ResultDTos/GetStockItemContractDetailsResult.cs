/*
 * Contract and delivery details for a stock item. It implements IStockItemContractDetails so it
 * can be passed wherever that interface is expected. It holds four delivery address lines plus
 * postcode and the customer and service emails.
 */
using elsaRa.Mobile.CommonData.Interfaces;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class GetStockItemContractDetailsResult : IStockItemContractDetails
    {
        public string ContNo { get; set; }

        public string ContItemRecId { get; set; }

        public string Acct { get; set; }

        public string AcctName { get; set; }

        public string DelName { get; set; }

        public string DelAddress1 { get; set; }

        public string DelAddress2 { get; set; }

        public string DelAddress3 { get; set; }

        public string DelAddress4 { get; set; }

        public string DelPostcode { get; set; }

        public string CustomerDefaultEmail { get; set; }

        public string ServiceDefaultEmail { get; set; }
    }
}

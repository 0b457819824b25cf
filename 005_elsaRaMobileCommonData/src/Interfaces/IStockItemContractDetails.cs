/*
 * Holds a contract number, account and delivery name, plus four address lines and a postcode, all
 * as settable strings.
 */
namespace elsaRa.Mobile.CommonData.Interfaces
{
    public interface IStockItemContractDetails
    {
        string ContNo { get; set; }

        string Acct { get; set; }

        string DelName { get; set; }

        string DelAddress1 { get; set; }

        string DelAddress2 { get; set; }

        string DelAddress3 { get; set; }

        string DelAddress4 { get; set; }

        string DelPostcode { get; set; }
    }
}

/*
 * Adds a CustomerOwned flag and an AccountNumber to the inherited search text and depot code for
 * workshop stock searches.
 */
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class WorkshopSearchForStockItemParameters : TextSearchParameter
    {
        public bool CustomerOwned { get; set; }

        public string AccountNumber { get; set; }
    }
}

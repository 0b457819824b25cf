using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Parameters used for transaction.transferstock. elsaRa.Mobile.CommonData.TransactionClasses.TransactionSharedProcedures.TransferStockLocation.
    /// </summary>
    public class TransferStockLocationParameters
    {
        /// <summary>
        /// Gets or sets the current location.
        /// </summary>
        public string CurrentLocation { get; set; }

        /// <summary>
        /// Gets or sets new location.
        /// </summary>
        public string NewLocation { get; set; }

        /// <summary>
        /// Gets or sets the depot.
        /// </summary>
        public string Depot { get; set; }
    }
}

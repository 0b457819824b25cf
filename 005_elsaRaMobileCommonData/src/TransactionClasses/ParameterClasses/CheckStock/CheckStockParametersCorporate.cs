namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CheckStock
{
    /// <summary>
    /// Parameteres used for checkstock.checkstockmanual
    /// </summary>
    public class CheckStockParametersCorporate : CheckStockParametersBase
    {
        /// <summary>
        /// Quantity allocated
        /// </summary>
        public decimal Allocated { get; set; }
        /// <summary>
        /// Quantity from hire
        /// </summary>
        public decimal FromHire { get; set; }
    }
}

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CheckStock
{
    /// <summary>
    /// Parameter used for checkstock.allocate
    /// </summary>
    public class AllocateItemParameters
    {
        /// <summary>
        /// Itemnumber
        /// </summary>
        public string ItemNumber { get; set; }
        /// <summary>
        /// Depot to assign the allocation to
        /// </summary>
        public string Depot { get; set; }
        /// <summary>
        /// Quantity to allocate
        /// </summary>
        public decimal Quantity { get; set; }
    }
}

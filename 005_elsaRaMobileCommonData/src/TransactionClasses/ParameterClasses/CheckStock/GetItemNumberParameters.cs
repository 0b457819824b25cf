namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CheckStock
{
    /// <summary>
    /// Parameters for checkstock.getitemno
    /// </summary>
    public class GetItemNumberParameters
    {
        /// <summary>
        /// Product group code of stock item.
        /// </summary>
        public string GrpCode { get; set; }
        /// <summary>
        /// Depot code.
        /// </summary>
        public string DepotCode { get; set; }
        /// <summary>
        /// Suggested item number. Can be an empty string if none suggested.
        /// </summary>
        public string SuggestedItemNo { get; set; }
    }
}

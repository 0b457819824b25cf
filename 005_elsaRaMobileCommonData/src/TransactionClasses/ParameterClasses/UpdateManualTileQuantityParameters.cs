namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Sets the quantity on a manual entry tile.
    /// </summary>
    public class UpdateManualTileQuantityParameters
    {
        /// <summary>
        /// record Id of the item's manual entry tile
        /// </summary>
        public string Recid { get; set; }

        /// <summary>
        /// quantity to be checked out or in
        /// </summary>
        public decimal Quantity { get; set; }
    }
}

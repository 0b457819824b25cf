namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Parameters passed to the UpdateOffHireInformation method
    /// </summary>
    public class UpdateOffHireInformationParameters
    {
        /// <summary>
        /// The OffHireInformation record ID to be updated
        /// </summary>
        public string OHInfoRecid { get; set; }
        /// <summary>
        /// The number of units going into repair
        /// </summary>
        public decimal QtyGoingIntoRepair { get; set; }
        /// <summary>
        /// Description of damage
        /// </summary>
        public string Damage { get; set; }
        /// <summary>
        /// Image file, in PNG format, of damage picture
        /// </summary>
        public byte[] DamageImage { get; set; }
        /// <summary>
        /// Quantity beyond repair
        /// </summary>
        public decimal QuantityBeyondRepair { get; set; }
    }
}

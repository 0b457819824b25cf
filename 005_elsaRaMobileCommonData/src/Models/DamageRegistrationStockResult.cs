namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// A simple search result for stock, when adding an item to a damage incident investigation
    /// </summary>
    public class DamageRegistrationStockResult : ModelBase
    {
        /// <summary>
        /// The item number on imperium
        /// </summary>
        public string ItemNo { get; set; }
        /// <summary>
        /// The description
        /// </summary>
        public string ItemDesc { get; set; }
        /// <summary>
        /// The group code
        /// </summary>
        public string GrpCode { get; set; }
    }
}

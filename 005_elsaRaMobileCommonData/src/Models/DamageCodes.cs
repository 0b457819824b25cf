namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Damage Codes not used in items but in the codes list and then allocated on a damage incident
    /// </summary>
    public class DamageCodes : ModelBase
    {
        /// <summary>
        /// The codes code
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// The name of the code for in the customers language
        /// </summary>
        public string Name { get; set; }
    }
}

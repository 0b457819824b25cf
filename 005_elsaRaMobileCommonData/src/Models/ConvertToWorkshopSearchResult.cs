namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// The return type for a searchForConvertableToWorkshop method
    /// </summary>
    public class ConvertToWorkshopSearchResult : ModelBase
    {
        /// <summary>
        /// The item number to display in a list of converts
        /// </summary>
        public string ItemNumber { get; set; }
    }
}

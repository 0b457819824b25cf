namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// A human resource, i.e. a member of staff for service instructions
    /// </summary>
    public class HumanResource
    {
        /// <summary>
        /// The hr code
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// The operator name
        /// </summary>
        public string Name { get; set; }
    }
}

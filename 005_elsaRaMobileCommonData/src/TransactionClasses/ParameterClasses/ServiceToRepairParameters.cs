using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Parameters to be converted to a json object for a the creation of a new record mobileTransfer
    /// </summary>
    public class ServiceToRepairParameters
    {

        /// <summary>
        /// Moves a quantity from service into repair. The condemned quantity is carried separately
        /// from the repair quantity.
        /// </summary>
        public string ServiceRecId { get; set; }
        public decimal QuantityOnService { get; set; }
        public decimal QuantityIntoRepair { get; set; }
        //Qty / Weight that is condemned
        public decimal QuantityBeyondRepair { get; set; }
        public string Depot { get; set; }
        /// <summary>
        /// Date time of transaction record being written up
        /// </summary>
        public DateTime Date { get; set; }
        public string UserName { get; set; }
        public string ContNo { get; set; }
        public string Damage { get; set; }
        /// <summary>
        /// Optional off-hire update that goes with this repair. The lowercase name becomes the JSON
        /// key if the class is serialized.
        /// </summary>
        public UpdateOffHireInformationParameters offHireParameters { get; set; }
    }
}

/*
 * Carries a JIRecID, depot and meter reading for a last service date update.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class UpdateLastServiceDateParameters
    {
        public string JIRecID { get; set; }
        public string Depot { get; set; }
        public decimal NewMeterReading { get; set; }
    }
}

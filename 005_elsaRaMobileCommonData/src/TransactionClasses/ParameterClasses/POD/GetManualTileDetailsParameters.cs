/*
 * Carries a PODNo and StepID pair for a manual tile details request.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.POD
{
    public class GetManualTileDetailsParameters
    {
        public string PODNo { get; set; }
        public string StepID { get; set; }
    }
}

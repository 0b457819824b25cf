/*
 * Holds a job number, depot and language settings for a works order request, with flags such as
 * GPAddresses, FinalInspection, ReEnterFitterComplete, EnterDepotFilter and WorkshopJobJourney;
 * all flags are false by default.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetWorksOrderParameters
{
    public string JobNo { get; set; }
    public bool GPAddresses { get; set; }
    public string LanguageId { get; set; }
    public bool UseMultiLanguageItemDescription { get; set; }
    public string Depot { get; set; }
    public bool FinalInspection { get; set; }
    public bool ReEnterFitterComplete { get; set; }
    public bool EnterDepotFilter { get; set; }
    public bool WorkshopJobJourney { get; set; }
}

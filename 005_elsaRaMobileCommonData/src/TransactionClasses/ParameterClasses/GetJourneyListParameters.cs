/*
 * Holds date, user and depot for a journey list request, plus a FilterOnDepot flag and language
 * description settings.
 */
using System;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetJourneyListParameters
{
    public DateTime Date { get; set; }
    public string UserName { get; set; }
    public string Depot { get; set; }
    public bool FilterOnDepot { get; set; }
    public string LanguageId { get; set; }
    public bool UseMultiLanguageItemDescription { get; set; }
}

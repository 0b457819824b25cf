/*
 * Groups an item number, start and end dates with separate string times, a numeric type and text
 * values for one unavailability request.
 */
using System;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class CreateUnavailabilityRequestParameters
{
    public string ItemNo { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string StartTime { get; set; }
    public string EndTime { get; set; }
    public int Type { get; set; }
    public string Text { get; set; }
    public string Description { get; set; }
}

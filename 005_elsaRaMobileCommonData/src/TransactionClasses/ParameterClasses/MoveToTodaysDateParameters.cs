/*
 * Holds a sequence group and the current and new route headers for a move to today's date; all
 * three are nullable.
 */
using elsaRa.Mobile.CommonData.Models.RouteModels;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class MoveToTodaysDateParameters
{
    public SequenceGroupModel? SequenceGroupToMove { get; set; }
    public RouteHeaderModel? CurrentRouteHeader { get; set; }
    public RouteHeaderModel? NewRouteHeader { get; set; }
}

/*
 * Immutable route request: the constructor sets every value once, and the properties are get-only.
 */
using System;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetRouteDetailsParameters
{
    public GetRouteDetailsParameters(string userName, DateTime routeDate, bool showUnallocatedGroups)
    {
        UserName = userName;
        // Keeps only the date part, so 14:30 on a given day becomes midnight of that day.
        RouteDate = routeDate.Date;
        ShowUnallocatedGroups = showUnallocatedGroups;
    }

    public string UserName { get; }

    public DateTime RouteDate { get; }

    public bool ShowUnallocatedGroups { get; }
}

/*
 * Work, Operating and BreakHours alias 0 and 1. EndHours 3 and StartHours 4 follow Travel 2.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum TimespanType
    {
        Working,
        Break,
        Travel,
        Work = Working,
        EndHours = 3,
        StartHours = 4,
        BreakHours = Break,
        Operating = Working,
        Standby = 5,
        Breakdown = 6
    }
}

namespace elsaRa.Mobile.CommonData.Enums
{
    /// <summary>
    /// Working is 0, so an unset span type reads as Working.
    /// </summary>
    public enum TimespanType
    {
        Working,
        Break,
        Travel,
        Work = Working,
        EndHours,
        StartHours,
        BreakHours,
        Operating,
        Standby,
        Breakdown
    }
}

namespace elsaRa.Mobile.CommonData.Enums
{
    public class ServiceTypeEnums
{
    /// <summary>
    /// PATTest and ColourPalette must keep their numbers; the comments say other code still uses
    /// them.
    /// </summary>
    public enum PerType
    {
        None = 0,
        DaysLapsed = 1,
        DaysUsage = 2,
        Hours = 3,
        Miles = 4,
        MilesKM12000Months12 = 5, // Mile/KM per 12000 month 12
        PATTest = 6, // No longer in use but do not remove as-used by WshJobTest
        ColourPalette = 7 // No longer used but will be deleted in future, do not remove as-used by many

    }

    /// <summary>
    /// Here DaysUsage is 3 and UnitsUsage is 2, whereas PerType has DaysUsage = 2, so a value
    /// cannot be cast across the two enums.
    /// </summary>
    public enum PerTypeOffice
    {
        None = 0,
        DaysLapsed = 1,
        UnitsUsage = 2,
        DaysUsage = 3
    }
}
}

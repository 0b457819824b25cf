/*
 * Outcomes of a package group check, numbered 1 to 4; no member is 0, so a default value has no
 * name.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class PackageGroupEnums
{
    public enum CheckResult
    {
        GroupFound = 1,
        GroupFoundBroken = 2,
        ItemIsInGroup = 3,
        NoGroup = 4
    }
}
}

/*
 * Values 7 and 9 are skipped. Pass and Fail are aliases sharing 1 and 2 with PassGreen and
 * FailRed.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum ResultEnum
    {
        NoResult = 0,
        PassGreen,
        FailRed,
        SkipAmber,
        PassWithAdvisory,
        NoValue,
        NA,
        AttentionRequired = 8,
        Repaired = 10,
        NotTested,
        Defect,
        Pass = PassGreen,
        Fail = FailRed
    }
}

/*
 * Five outcomes numbered 0 to 4, with Success as the default 0.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateOffHireInformationResult
    {
        Success = 0,
        MissingOhInfoRecord,
        OHinfoRecordComplete,
        MissingContItem,
        QtyInRepairHigherThanOnOhinfoRecord
    }
}

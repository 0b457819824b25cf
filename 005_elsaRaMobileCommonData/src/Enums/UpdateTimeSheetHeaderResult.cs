/*
 * Success is 2, so the default value 0 means MissingHeaderRecId.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateTimeSheetHeaderResult
    {
        MissingHeaderRecId = 0,
        InvalidBookingRecId = 1,
        Success = 2,
        EditedInOffice = 3,
        StatusNotValid = 4,
    }
}

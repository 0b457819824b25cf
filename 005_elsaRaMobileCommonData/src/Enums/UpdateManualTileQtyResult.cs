/*
 * Three outcomes numbered 0 to 2, with Success as the default.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateManualTileQtyResult
    {
        Success = 0,
        ManualTileRecordNotFound,
        RecidParameterMissing
    }
}

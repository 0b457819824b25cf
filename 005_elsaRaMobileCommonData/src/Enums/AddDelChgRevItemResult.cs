/*
 * Only success, 0, has a name here; any other returned value is unnamed.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum AddDelChgRevItemResult
    {
        Success = 0
    }
}

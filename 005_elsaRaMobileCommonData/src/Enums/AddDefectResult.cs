/*
 * Result of adding a defect: 0 success, 1 invalid parameter value, 2 test result not found.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum AddDefectResult
    {
        Success = 0,
        InvalidParamValue = 1,
        TestResNotFound = 2
    }
}

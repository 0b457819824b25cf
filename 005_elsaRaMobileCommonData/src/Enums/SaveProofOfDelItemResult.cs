/*
 * Four outcomes numbered 0 to 3, with Success as the default.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SaveProofOfDelItemResult
    {
        Success = 0,
        ItemNotFound,
        ContractLocked,
        UnknownError
    }
}

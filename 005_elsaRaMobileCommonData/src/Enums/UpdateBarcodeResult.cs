/*
 * Outcomes 0 to 6, with Success first and BarcodeAlreadyAssigned last at 6.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateBarcodeResult
    {
        Success = 0,
        MissingItemNo,
        MissingBarcode,
        CannotFindItem,
        NoResultFromWebService,
        UnableToGetDetailsFromWebService,
        BarcodeAlreadyAssigned
    }
}

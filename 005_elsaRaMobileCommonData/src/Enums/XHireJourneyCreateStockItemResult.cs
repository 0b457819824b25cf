/*
 * Outcomes numbered 0 to 7 by position, with Success as 0 and ContractIsLocked last at 7.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum XHireJourneyCreateStockItemResult
    {
        Success = 0,
        StockItemSubGrpTemplateNotFound,
        PopItemNotFound,
        PopHdrNotFound,
        ContItemNotFound,
        MissingParameters,
        PurchaseOrderIsLocked,
        ContractIsLocked
    }
}

/*
 * Named outcome codes for adding an item to a depot transfer; Success is 0 and later names count
 * upward in order.
 */
namespace elsaRa.Mobile.CommonData.Enums;

public enum AddDepotTransferItemResult
{
    Success,
    DepotTransferDoesntExist,
    NoStockAvailable,
    DepotTransferGroupDoesntExist,
    DepotTransferIsLocked,
    StockItemDoesntExist,
    MissingItemNo,
    MissingTransNo,
    MissingNewItemRecId,
    MissingUsername,
    MissingDepot,
    MissingStartDate
}

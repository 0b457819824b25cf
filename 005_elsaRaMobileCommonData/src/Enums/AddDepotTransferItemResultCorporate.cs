/*
 * Outcome codes for the corporate add-item case; names overlap the non-corporate list but in
 * another order, so numbers differ.
 */
namespace elsaRa.Mobile.CommonData.Enums;

public enum AddDepotTransferItemResultCorporate
{
    Success,
    DepotTransferDoesntExist,
    DepotTransferCompletedAbandoned,
    StockItemDoesntExist,
    DepotTransferIsLocked,
    NoStockAvailable,
    MissingTransNo,
    MissingItemNo,
    MissingUsername,
    MissingDepot,
    MissingStartDate
}

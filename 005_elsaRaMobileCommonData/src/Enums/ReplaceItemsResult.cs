/*
 * Outcome codes for replacing items, with explicit values 0 to 17. Because every number is written
 * out, reordering the members keeps each number, and Success is 0, which is also the default
 * value.
 */
using System;

namespace elsaRa.Mobile.CommonData.Enums
{
    public enum ReplaceItemsResult
    {
        Success = 0,
        CantFindOldItem = 1,
        MissingOldItem = 2,
        MissingNewItem = 3,
        MissingOldItemRecid = 4,
        MissingNewItemRecid = 5,
        MissingContno = 6,
        MissingOldItemItemNo = 7,
        MissingOldItemDepot = 8,
        MissingNewItemItemNo = 9,
        MissingNewItemDepot = 10,
        Exception = 11,
        CantFindContract = 12,
        IncorrectContractStatus = 13,
        CantFindStockRecord = 14,
        InsufficientStock = 15,
        OrderLocked = 16,
        CantFindNewItem = 17,
    }
}

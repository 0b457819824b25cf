/*
 * Outcome codes numbered by position from Success 0 to ItemNotAllocated 13. Adding a member
 * anywhere but the end renumbers the members after it.
 */
using System;

namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SavePODItemResult
    {
        Success = 0,
        MissingContItemRecid,
        MissingContractNumber,
        MissingItemNo,
        MissingUsername,
        ItemNotFound,
        ContractLocked,
        Exception,
        CannotFindContract,
        ItemCannotBeAdded,
        CannotFindStock,
        InsufficientStock,
        CannotFindContractItem,
        ItemNotAllocated
    }
}

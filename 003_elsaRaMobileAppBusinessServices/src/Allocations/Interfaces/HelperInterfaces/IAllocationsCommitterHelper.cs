/*
 * Runs allocation transactions and commits one added item to a contract at a given bay.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces
{
    public interface IAllocationsCommitterHelper
    {
        Models.TransactionResult RunAllocationTransactionSuccess(Transaction tran);
        void CommitAddItem(Contract contract, AddedItem item, string bay);
    }
}

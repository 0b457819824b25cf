/*
 * Declares two ways to execute a Transaction: one returns ElsaRaTranResult and the write variant
 * returns ElsaRaTranResultWrite.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface ITransactionExecutor
{
    ElsaRaTranResult ExecuteTransaction(Transaction tran);
    ElsaRaTranResultWrite ExecuteWriteTransaction(Transaction tran);
}

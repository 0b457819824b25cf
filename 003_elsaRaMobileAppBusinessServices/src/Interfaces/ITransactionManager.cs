/*
 * Declares saving, executing and querying transactions, either from a Transaction object or from a
 * TransactionType with typed input.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface ITransactionManager
{
    void SaveTransaction(Transaction transaction);

    void SaveTransaction<T>(TransactionType type, T input);

    JSONResult ExecuteTransaction<TParam>(TransactionType type, TParam parameters);
    /// <summary>
    /// Both checks take the same triple of transaction type, parameter type and value, and both
    /// return a bool.
    /// </summary>
    bool CheckTransactionExists(TransactionType transactionType, ParameterType parameterType, string value);
    bool IsTransactionPending(TransactionType transactionType, ParameterType parameterType, string value);

    /// <summary>
    /// Try-pattern: TResult must be a reference type, so the default of the out value is null.
    /// </summary>
    bool TryGetJSonResults<TResult, TInput>(TransactionType type, TInput parameters, out TResult results) where TResult : class;
}

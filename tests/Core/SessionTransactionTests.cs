/*
 * Tests Session.SaveTransaction together with its lookups. SaveTransaction stores a queued
 * transaction and its parameters in the data database. CheckTransactionExists and
 * IsTransactionPending answer by transaction type, parameter type and value. NewSession builds the
 * app and data databases and empties the Transaction and Parameter tables. This lets the test use
 * Single() on its own row.
 */
using System;
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Database;
using Xunit;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;

namespace elsaRa.Mobile.Tests.Core
{
    /// <summary>
    /// The session's store of queued transactions (Data.db3) and its sending of one transaction.
    /// </summary>
    [Collection("Core local databases")]
    public class SessionTransactionTests
    {
        /// <summary>
        /// CreateAppDatabase runs before DataDB.GetProductSpecificInstance, which is handed the
        /// session. The two deletes remove rows left by other tests that share the same database
        /// files.
        /// </summary>
        private static Session NewSession()
        {
            var session = new Session("1.0");
            session.CreateAppDatabase();
            session.DBData = DataDB.GetProductSpecificInstance(session);
            session.DBData.Init();
            session.DBData.ExecuteNonQuery("Delete From [Transaction]");
            session.DBData.ExecuteNonQuery("Delete From Parameter");
            return session;
        }

        [Fact]
        public void SavedTransactionIsStoredWithItsParametersAndPendingUntilComplete()
        {
            var session = NewSession();
            var tran = new Transaction(TransactionType.OffHireItem);
            tran.Parameters.Add(ParameterType.ContNo, "C100");

            session.SaveTransaction(tran);

            // SaveTransaction gives the transaction a non-zero Id.
            Assert.NotEqual(0, tran.Id);
            var stored = session.DBData.GetTable<Transaction>().ToList().Single();
            Assert.True(stored.Executable);
            Assert.True(session.CheckTransactionExists(TransactionType.OffHireItem, ParameterType.ContNo, "C100"));
            Assert.True(session.IsTransactionPending(TransactionType.OffHireItem, ParameterType.ContNo, "C100"));
            // Both a different value with the same type and a different type with the same value
            // must miss.
            Assert.False(session.CheckTransactionExists(TransactionType.OffHireItem, ParameterType.ContNo, "C200"));
            Assert.False(session.CheckTransactionExists(TransactionType.AllocateHOPItem, ParameterType.ContNo, "C100"));

            // After status Complete is saved directly through DBData, the transaction is no longer
            // pending but still exists. Existence does not depend on status.
            tran.Status = Transaction.StatusEnum.Complete;
            session.DBData.Save(tran);
            Assert.False(session.IsTransactionPending(TransactionType.OffHireItem, ParameterType.ContNo, "C100"));
            Assert.True(session.CheckTransactionExists(TransactionType.OffHireItem, ParameterType.ContNo, "C100"));
        }
    }
}

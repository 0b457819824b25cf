/*
 * Adapts Session transaction calls to ITransactionExecutor. Each method runs a Transaction through
 * the session and copies the returned fields into a new ElsaRaTranResult or ElsaRaTranResultWrite
 * object. The write path sends the transaction to the web service's DoElsaRaWriteTransaction
 * method.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using WorkingService = elsaRa.Mobile.Core.MobileWorkingService;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.Helpers;

namespace elsaRa.Mobile.Core.Helpers.AppBusinessServiceHelpers
{
    public class TransactionExecutor : ITransactionExecutor
    {
        private readonly Session session;

        public TransactionExecutor(Session session)
        {
            // A null session fails at construction, with a NullReferenceException named after the
            // parameter, instead of failing on the first transaction.
            this.session = session ?? throw new NullReferenceException(nameof(session));
        }

        public ElsaRaTranResultWrite ExecuteWriteTransaction(Transaction tran)
        {
            // The result comes back as the MobileWorkingService type, so it is copied below into
            // the result type the interface returns.
            var resultWrite = session.ExecuteTransaction<WorkingService.ElsaRaTranResultWrite>(
                tran,
                true,
                session.WebService.DoElsaRaWriteTransaction);

            // Only DataValue, Details and Success are carried across for writes.
            var result = new ElsaRaTranResultWrite()
            {
                DataValue = resultWrite.DataValue,
                Details = resultWrite.Details,
                Success = resultWrite.Success,
            };

            return result;
        }

        public ElsaRaTranResult ExecuteTransaction(Transaction tran)
        {
            var resultWrite = session.ExecuteTransaction(tran);

            // Reads also carry Data, DataFlag and DataString, which callers such as the enquiry
            // controllers deserialize.
            var result = new ElsaRaTranResult()
            {
                DataValue = resultWrite.DataValue,
                Details = resultWrite.Details,
                Success = resultWrite.Success,
                Data = resultWrite.Data,
                DataFlag = resultWrite.DataFlag,
                DataString = resultWrite.DataString,
            };

            return result;
        }
    }
}

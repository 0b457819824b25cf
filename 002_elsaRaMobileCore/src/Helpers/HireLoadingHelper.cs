/*
 * Sends a receipt allocation write transaction to the web service and reports the outcome through
 * a caller-supplied callback. The constructor requires a non-null session and allocation contract
 * helper. RunAllocationTransaction marks the transaction completed on success and shows an error
 * otherwise. Exceptions from the call are caught and reported instead of being rethrown.
 */
using System;

using Newtonsoft.Json;

using elsaRa.Mobile.AppBusinessServices.ContractFilters;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using ElsaRaTranResultWrite = elsaRa.Mobile.Core.MobileWorkingService.ElsaRaTranResultWrite;


namespace elsaRa.Mobile.Core.Helpers
{
    public class HireLoadingHelper : IHireLoadingHelper
    {
        private Session session;
        private ContractHelperAllocations contractHelper;

        public HireLoadingHelper(Session session, ContractHelperAllocations contractHelper)
        {
            this.session = session ?? throw new System.ArgumentNullException(nameof(session));
            this.contractHelper = contractHelper ?? throw new System.ArgumentNullException(nameof(contractHelper));
        }


        /// <summary>
        /// container is used only in the error heading; raiseShowMessage receives the message type,
        /// heading and detail text.
        /// </summary>
        public void RunAllocationTransaction(string container, Transaction tran, Action<ShowMessageEventArgsBase.MessageType, string, string> raiseShowMessage)
        {
            try
            {
                ElsaRaTranResultWrite oResult = session.ExecuteTransaction<ElsaRaTranResultWrite>(tran, false, session.WebService.DoElsaRaWriteTransaction);

                // Details are copied before the success check, so tran holds the server's text in
                // either case.
                tran.Details = oResult.Details;

                if (oResult.Success)
                {
                    tran.Status = Transaction.StatusEnum.Completed;
                }
                else
                {   
                    // The heading is the localized allocating text and the container, separated by
                    // a space.
                    string header = string.Format("{0} {1}", Strings.Allocating, container);
                 
                    // On failure tran.Status is left as it was; Completed is the only status this
                    // method sets.
                    raiseShowMessage(ShowMessageEventArgsBase.MessageType.Error, header, tran.Details);
                }
            }
            catch (Exception ex)
            {
                // The exception message and stack trace go to the callback, and tran.Status stays
                // unchanged.
                var strMsg = "Exception in RunAllocationTransaction";
                var strDetail = ex.Message + "\r\n" + ex.StackTrace;

                raiseShowMessage(ShowMessageEventArgsBase.MessageType.Error, strMsg, strDetail);
            }
        }
    }
}

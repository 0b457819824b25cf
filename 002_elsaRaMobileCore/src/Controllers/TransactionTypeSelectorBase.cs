/*
 * Decides whether a transaction type needs json data, using a list of types that depends on the
 * product edition. GetProductSpecificInstance picks the corporate or office subclass from the
 * session. The base constructor runs before each subclass constructor, so every instance's list
 * starts with InspectionCompleted.
 */
using System;
using System.Collections.Generic;   
using System.Linq;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.Core.Controllers
{
    public abstract class TransactionTypeSelectorBase
    {
        public static TransactionTypeSelectorBase GetProductSpecificInstance(IAppServices session)
        {
            // The cast gives the conditional operator a common type for its two branches.
            return session.IsCorporate ? (TransactionTypeSelectorBase)new TransactionTypeSelectorCorporate() : new TransactionTypeSelectorOffice();
        }

        protected List<TransactionType> jsonTransactions = new List<TransactionType>();

        protected TransactionTypeSelectorBase()
        {
            // Transactions to show that require json data
            jsonTransactions.AddRange(new List<TransactionType>
                {
                    TransactionType.InspectionCompleted,
                });
        }

        /// <summary>
        /// A linear scan of the list. A type that is not in it returns false.
        /// </summary>
        public bool IsJsonTransaction(TransactionType transactionType)
        {
            return jsonTransactions.Contains(transactionType);
        }
    }
}

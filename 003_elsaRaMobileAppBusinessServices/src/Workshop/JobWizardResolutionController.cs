/*
 * Sets up a job wizard controller tied to one stored transaction. After the base
 * JobWizardController is built, it checks that the transaction key and the parameter JSON are not
 * blank. It then loads the matching Transaction row from the session's database.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class JobWizardResolutionController : JobWizardController
    {
        private readonly Transaction transaction;

        public JobWizardResolutionController(
            IAppServices session,
            string transactionKey ,
            string parametersJSON,
            IImageLoader imageLoader,
            IWorkshopHelper workshopHelper,
            IWorkshopJobTextManager textManager,
            IStockItemAvailabilityHelper availabilityHelper,
            ISpinnerItemsFactory statusListFactory)
            : base(session, imageLoader, workshopHelper, textManager, availabilityHelper, statusListFactory)
        {
            if (string.IsNullOrWhiteSpace(transactionKey))
                throw new ArgumentException("message", nameof(transactionKey));

            if (string.IsNullOrWhiteSpace(parametersJSON))
                throw new ArgumentException("message", nameof(parametersJSON));

            // Single needs exactly one row with this key. No match, or several matches, makes LINQ
            // throw InvalidOperationException.
            transaction = session.DBData.GetTable<Transaction>().Single(a => a.Key == transactionKey);

            if (transaction == null)
                throw new Exception("Missing transaction");
        }
    }
}

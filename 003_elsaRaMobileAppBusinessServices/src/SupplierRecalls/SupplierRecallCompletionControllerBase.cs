/*
 * Supplies the shared logic a subclass uses to complete supplier recalls. The subclass provides
 * the recall list; SelectItem ticks or unticks entries by setting Status to 1 or 0.
 * CanUserCompleteSupplierRecalls checks a corporate user option before allowing Level 3 recalls.
 * DoCompleteSupplierRecallTransaction gathers the ticked entries and saves one completion
 * transaction. The session object is cast to both ISettingsManager and ITransactionManager, so it
 * must implement both.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.SupplierRecalls
{
    public abstract class SupplierRecallCompletionControllerBase
    {
        public List<SupplierRecallDTO> SupplierRecalls { get; protected set; } = new List<SupplierRecallDTO>();
        /// <summary>
        /// Assign this before calling the check or completion methods, because both dereference it
        /// through casts.
        /// </summary>
        public IAppServices session;

        /// <summary>
        /// SelectItem and DoCompleteSupplierRecallTransaction each call this again, so ticks made
        /// by SelectItem only persist if it returns the same objects on each call.
        /// </summary>
        protected abstract List<SupplierRecallDTO> GetAllSupplierRecalls();

        /// <summary>
        /// Every recall whose RecId matches gets the flag, so duplicate ids are ticked together; an
        /// unknown id changes nothing.
        /// </summary>
        public void SelectItem(string supplierRecallId, bool isChecked)
        {
            var matchingSrs = GetAllSupplierRecalls().Where(x => x.RecId == supplierRecallId);

            foreach (var sr in matchingSrs)
            {
                sr.Status = isChecked ? (decimal?)1 : 0;
            }
        }

        protected bool CanUserCompleteSupplierRecalls(List<SupplierRecallDTO> supplierRecalls)
        {
            // When this option is on, any list passes, including an empty one.
            var canBookOutUrgent = ((ISettingsManager)session).ElsaRaUserOptionsCorporate.BookOutUrgentSupplierRecalls;

            if (canBookOutUrgent)
            {
                return true;
            }

            // Any single Level 3 recall blocks completion; an empty list returns true.
            return !supplierRecalls.Where(a => a.Level == 3).ToList().Any();
        }

        protected void DoCompleteSupplierRecallTransaction()
        {
            // Only entries whose Status is exactly 1 count, so a null or 0 Status is left out.
            var checkedSrs = GetAllSupplierRecalls().Where(a => a.Status == 1).ToList();

            // When nothing is ticked, no transaction is written.
            if (checkedSrs.Count > 0)
            {
                var completeSrParams = new CompleteSupplierRecallParameters
                {
                    CompletedSupplierRecalls = checkedSrs,
                    Username = ((ISettingsManager)session).Userlicence.Username,
                    CompletedDate = DateTime.Now,
                };
                ((ITransactionManager)session).SaveTransaction(TransactionType.CompleteSupplierRecall, completeSrParams);
            }
        }
    }
}

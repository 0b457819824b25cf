/*
 * Builds display text for workshop jobs, job items and allocations from localized resources and
 * CommonStringLocator. The null checks return an empty string instead of throwing. The manual
 * status is also blank for office sessions. The session is required by the constructor, but only
 * GetWorksOrderItemManualStatusName reads it.
 */
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Interfaces;
using System;

namespace elsaRa.Mobile.Core.Workshop
{

    public class WorkshopJobTextManager : IWorkshopJobTextManager
    {
        #region Constructor and Public Fields
        private readonly ISession session;

        public WorkshopJobTextManager(ISession session)
        {
            this.session = session ?? throw new ArgumentNullException("session");
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// A missing job gives empty text, so callers can bind the result without a null check of
        /// their own.
        /// </summary>
        public string GetJobTypeName(WorksOrder job)
        {
            if (job != null)
                return CommonStringLocator.TypeName(job);
            return string.Empty;
        }

        public string GetWorksOrderTypeName(WorksOrderItem item)
        {
            if (item != null)
                return CommonStringLocator.TypeName(item);
            return string.Empty;
        }

        /// <summary>
        /// Builds a multi-line summary. The first line is "Item &lt;no&gt; - Serial No
        /// &lt;serial&gt;", followed by Description2, Description3 and the service type, each on
        /// its own line only when non-empty. Then comes one "Test - &lt;code&gt;" line per test.
        /// For example, an item with only Description3 and two tests gives four lines.
        /// </summary>
        public string GetStateItemDetails(WorksOrderItem jobItem)
        {
            var details = Strings.Item + " " + jobItem.ItemNo + " - " + Strings.SerialNo + " " + jobItem.SerialNo;
            if (!string.IsNullOrEmpty(jobItem.Description2))
            {
                details += System.Environment.NewLine;
                details += jobItem.Description2;
            }
            if (!string.IsNullOrEmpty(jobItem.Description3))
            {
                details += System.Environment.NewLine;
                details += jobItem.Description3;
            }
            if (!string.IsNullOrEmpty(jobItem.ServiceType))
            {
                details += System.Environment.NewLine;
                details += Strings.Service + " - " + jobItem.ServiceType;
            }
            foreach (var jobItemTest in jobItem.Tests)
            {
                details += System.Environment.NewLine;
                details += Strings.Test + " - " + jobItemTest.TestCode;
            }
            return details;
        }

        public string GetWorksOrderAllocationStatusName(WorksOrderAllocation allocation)
        {
            if (allocation == null)
                return string.Empty;
            return CommonStringLocator.StatusName(allocation);
        }

        /// <summary>
        /// The office check comes first, so office sessions get empty text even when an item is
        /// given.
        /// </summary>
        public string GetWorksOrderItemManualStatusName(WorksOrderItem jobItem)
        {
            if (session.IsOffice)
                return string.Empty;
            if (jobItem == null)
                return string.Empty;
            return CommonStringLocator.ManualStatus(jobItem);
        }

        /// <summary>
        /// These three methods return localized labels and use no job data.
        /// </summary>
        public string RoutineMaintenance()
        {
            return Strings.RoutineMaintenance;
        }

        public string CustomerDamage()
        {
            return Strings.CustomerDamage;
        }

        public string UnknownValueEstimate()
        {
            return Strings.UnknownValueEstimate;
        }
        #endregion
    }
}

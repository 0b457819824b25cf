/*
 * Holds the in-progress state of a workshop job wizard as one SQLite-mapped record. Scalar fields
 * such as job number, times, signatures, meter readings and the current purchase-order fields
 * become columns. Members marked Ignore (the loaded job, its items, parts, allocations, tests,
 * final inspections, documents and the selected item) stay in memory only. Across storage, the
 * selected item is therefore known only by SelectedItemRecId. Collation nocase makes SQLite
 * compare the marked text columns without regard to case.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class JobWizardFormState : ModelBase
    {
        /// <summary>
        /// Starts every collection empty and the main text fields as empty strings, so a new state
        /// can be enumerated or shown without null checks. InspRecID, SelectedItemRecId and the
        /// CurrentPO text fields other than quantity still start null.
        /// </summary>
        public JobWizardFormState()
        {
            Items = new List<JobWizardFormStateItem>();
            Parts = new List<ApprovedPartsResult>();
            Allocations = new List<JobWizardFormStateAllocation>();
            Tests = new List<JobWizardFormStateTest>();
            JobNo = string.Empty;
            PrintedName = string.Empty;
            Notes = string.Empty;
            JobTypeName = string.Empty;
            FinalInspections = new List<JobWizardFormStateFinalInspection>();
            WorkshopJobDocuments = new List<JobWizardFormStateDocuments>();
        }

        public enum StateEnum
        {
            Search,
            JobSelected,
            JobStarted,
            ItemSelected
        }

        public StateEnum State { get; set; }

        [Collation("nocase")]
        public string JobNo { get; set; }

        [Collation("nocase")]
        public string InspRecID { get; set; }

        public bool Started { get; set; }

        public bool PartiallyCompleted { get; set; }

        public DateTime StartTime { get; set; }

        public bool Finished { get; set; }

        public DateTime FinishTime { get; set; }

        public byte[] CustomerSignature { get; set; }

        public byte[] EmployeeSignature { get; set; }

        [Collation("nocase")]
        public string PrintedName { get; set; }

        [Collation("nocase")]
        public string Notes { get; set; }

        [Collation("nocase")]
        public double NewMeterReading { get; set; }

        [Collation("nocase")]
        public double CurrentMeterReading { get; set; }

        public string CurrentPOComment { get; set; }

        public bool CurrentManagerAway { get; set; }

        public int CurrentPOReasonSelected { get; set; }

        public string CurrentPOItemNo { get; set; }

        public string CurrentPODescription { get; set; }

        public string CurrentPOEstimateCost { get; set; }

        public string CurrentPONotes { get; set; }

        /// <summary>
        /// Ignore excludes this from the table, so a state read back from SQLite starts with this
        /// initializer's empty list.
        /// </summary>
        [Ignore]
        public List<Labour> CurrentItemsListOfLabour { get; set; } = new List<Labour>();
        public string CurrentPOQuantity { get; set; } = "0";

        public string SerializedCurrentItemsListOfLabour { get; set; }

        public double Labour { get; set; }

        public bool RechargeLabour { get; set; }

        [Collation("nocase")]
        public string JobTypeName { get; set; }

        [Ignore]
        public WorksOrder Job { get; set; }

        /// <summary>
        /// Computed, not stored: true only while Job is set, which a freshly loaded state lacks
        /// because Job is ignored too.
        /// </summary>
        [Ignore]
        public bool JobLoaded => Job != null;

        [Ignore]
        public List<JobWizardFormStateItem> Items { get; set; }

        [Ignore]
        public List<ApprovedPartsResult> Parts { get; set; }

        [Ignore]
        public List<JobWizardFormStateAllocation> Allocations { get; set; }

        [Ignore]
        public List<JobWizardFormStateTest> Tests { get; set; }

        [Ignore]
        public List<JobWizardFormStateFinalInspection> FinalInspections { get; set; }

        [Ignore]
        public JobWizardFormStateItem SelectedItem { get; set; }

        /// <summary>
        /// Stored key of the selected item, since SelectedItem itself is ignored.
        /// POHelper.GetPOParts compares allocations' ParentRecId against this value.
        /// </summary>
        [Collation("nocase")]
        public string SelectedItemRecId { get; set; }

        public bool ShowNewAllocationsOnly { get; set; }

        public bool Complete { get; set; }


        [Ignore]
        public List<JobWizardFormStateDocuments> WorkshopJobDocuments { get; set; }


        /// <summary>
        /// Only code in the same assembly can set this, while any caller may read it.
        /// </summary>
        public int RequiredImages { get; internal set; }

        public bool CustomerCreatedStockItem { get; set; }

        public bool IsJobCreatedInMobile { get; set; }

        public bool OverrideFailedTests { get; set; }
    }
}

/*
 * Holds one job item's editable state, either empty or built from a WorksOrderItem together with
 * its header type and account code. The item constructor copies the scalar fields across and
 * builds a display string. It also expands the item's tests and allocations into observable
 * collections, which the binding class exposes directly. The nested TestDetails keeps only a
 * test's code and title, and JobTypeSystemOptionValues is a plain pair of option flags.
 */
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem
    {
    /// <summary>
    /// The suppression's justification ties these settable members to JSON storage in the mobile
    /// database. The parameterless constructor leaves both collections empty and every other member
    /// at its default.
    /// </summary>
    [SuppressMessage( "Major Bug", "S3459:Unassigned members should be removed", Justification = "Mobile db json serialisation needs these members" )]
    public class JobItemViewModel
    {
        #region Public Constructors

        public JobItemViewModel()
        {
        }

        public JobItemViewModel(CommonData.Models.WorksOrderItem item, WorksOrder.TypeEnum headerType,
            string accountCode)
        {
            HeaderType = headerType;
            AccountCode = accountCode;

            JobItemRecId = item.InspRECID;

            // The description is appended only when it has non-blank text. Item number A1 with
            // description Pump gives "A1 - Pump"; with a blank description the result is just
            // "A1".
            ItemDetails = string.IsNullOrWhiteSpace(item.Description) ? item.ItemNo :
                $"{item.ItemNo} - {item.Description}";

            SubGroupCode = item.SubGrp;

            // The explicit cast yields the decimal type that Quantity and the binding class use.
            Quantity = (decimal)item.Qty;
            JobItemType = item.Type;
            // Tests and Parts are already empty collections from their initializers when the
            // constructor body runs, so the loaders can add to them.
            LoadTestsFromWorksItem(item);
            Memo = item.Memo;

            ManualStatus = item.ManualStatus;
            ChargeCode = item.ChargeCode;
            ChargeCodeName = item.ChargeCodeName;
            
            LoadPartsFromWorksOrder(item);

            ItemNumber = item.ItemNo;

            FinalInspectionTestCode = item.FinalInspectionTestCode;
            FinalInspectionTestName = item.FinalInspectionTestName;
            ServiceTypeCode = item.ServiceType;
            UpdateLastService = item.UpdateLastService;

            CurrDepot = item.CurrDepot;
            ShortageChkExempt = item.ShortageChkExempt;
            OverrideStockCheck = item.OverrideStockCheck;
            Unique = item.Unique;
        }

        #endregion Public Constructors

        #region Public Properties

        public WorksOrder.TypeEnum HeaderType { get; set; }
        public string AccountCode { get; set; }
        public string JobItemRecId { get; set; }

        public string ItemDetails { get; set; }

        public string ItemNumber { get; set; }

        public WorksOrderItem.TypeEnum JobItemType { get; set; }
        public WorksOrderItem.ManualStatusEnum ManualStatus { get; set; }
        public decimal Quantity { get; set; }
        public bool UpdateLastService { get; set; }
        public string ServiceTypeCode { get; set; }

        public string ChargeCode { get; set; }
        public string ChargeCodeName { get; set; }

        public string SubGroupCode { get; set; }
        public string Memo { get; set; }
        /// <summary>
        /// These initializers mean the collections are not null once either constructor has run,
        /// and the binding class hands these same instances on.
        /// </summary>
        public ObservableCollection<TestDetails> Tests { get; set; } = new ObservableCollection<TestDetails>();
        public ObservableCollection<JobWizardFormStateAllocation> Parts { get; set; } = new ObservableCollection<JobWizardFormStateAllocation>();
        public string FinalInspectionTestCode { get; set; }

        public string FinalInspectionTestName { get; set; }

        public string CurrDepot { get; set; }

        public int ShortageChkExempt { get; set; }

        public bool OverrideStockCheck { get; set; }
        public bool Unique { get; set; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Appends one TestDetails per test on the item, keeping only its code and title. It is
        /// called once from the constructor, so the list starts with exactly the item's tests.
        /// </summary>
        private void LoadTestsFromWorksItem(WorksOrderItem item)
        {
            foreach (var test in item.Tests)
            {
                Tests.Add(new TestDetails()
                {
                    TestCode = test.TestCode,
                    Title = test.Title
                });
            }
        }

        /// <summary>
        /// Maps each allocation to a part entry and renames fields along the way, for example
        /// InspPARITEM becomes ParentRecId and IsRechargeable becomes Recharge. Entries keep the
        /// allocation order.
        /// </summary>
        private void LoadPartsFromWorksOrder(WorksOrderItem item)
        {
            foreach (var allocation in item.Allocations)
            {
                Parts.Add(new JobWizardFormStateAllocation
                {
                    AllocationType = allocation.Type,
                    ParentRecId = allocation.InspPARITEM,
                    Issued = allocation.Issued,
                    Recharge = allocation.IsRechargeable,
                    Depot = allocation.Depot,
                    ItemDesc = allocation.Description,
                    RecId = allocation.InspRECID,
                    Quantity = allocation.Qty,
                    ItemNo = allocation.ItemNo,
                    AllocStatus = allocation.Status,
                    Key = allocation.Key
                });
            }
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// A minimal entry in the Tests collection, holding a test's code and title.
        /// </summary>
        public class TestDetails
        {
            public string TestCode { get; set; }
            public string Title { get; set; }
        }

        #endregion Inner Classes
    }

    /// <summary>
    /// Carries two option flags with no logic of their own, under the same suppression as
    /// JobItemViewModel.
    /// </summary>
    [SuppressMessage("Major Bug", "S3459:Unassigned members should be removed", Justification = "Mobile db json serialisation needs these members")]
    public class JobTypeSystemOptionValues
    {
        public bool BlockOther { get; set; }
        public bool AllowSupplierRecall { get; set; }
    }
}

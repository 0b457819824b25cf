/*
 * Saved state of the test screen, stored as one SQLite row, which also implements
 * ISignatureControllerState. Properties marked Ignore, such as the result lines, test definition,
 * item and service info, are skipped by SQLite. Only the plain columns, including the Serialized…
 * strings, survive a save. Columns with the nocase collation compare case-insensitively in SQLite
 * queries.
 */
using System;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using SQLite;
using static elsaRa.Mobile.AppBusinessServices.ServiceModule.TestFormState;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    public class TestFormState : ModelBase, ISignatureControllerState
    {
        public enum StateEnum
        {
            Search,
            Test
        }

        /// <summary>
        /// SQLite stores this enum as its integer value (Fail 0, Pass 1, AwaitingApproval 2), so
        /// reordering the members changes what saved rows mean.
        /// </summary>
        public enum OverallResultEnum
        {
            Fail,
            Pass,
            AwaitingApproval,
        }

        public enum ParentTestScreen
        {
            None,
            WorkshopJob,
            Journey,
            ServiceRepair
        }

        /// <summary>
        /// Both start at -1, unlike SelectTestCodeIndex, which keeps the int default of 0.
        /// </summary>
        public int SelectedNextColourIndex { get; set; } = -1;
        public int SelectedServiceIndex { get; set; } = -1;
        /// <summary>
        /// ServiceInfoList has no initialiser, so it is null on a new instance until it is set.
        /// </summary>
        [Ignore]
        public List<ServiceInfo> ServiceInfoList { get; set; }
        public string SerializedServiceInfoList { get; set; }
		public int ServiceType { get; set; }
		[Collation("nocase")]
		public string ServiceDescription { get; set; }

		[Ignore]
		public ServiceInfo SelectedServiceInfo { get; set; }
		public string SerializedSelectedServiceInfo { get; set; }
        /// <summary>
        /// Starts as an empty list but is not persisted; only SerializedDropDownTestCodes is stored
        /// as a column.
        /// </summary>
        [Ignore]
		public List<String> DropDownTestCodes { get; set; } = new List<string>();
        public string SerializedDropDownTestCodes { get; set; }
        public int SelectTestCodeIndex { get; set; }

        public StateEnum State { get; set; }

        public bool ExecutedTransaction { get; set; }

        public bool BeginAutoSave { get; set; }

        [Collation("nocase")]
        public string ItemSearchText { get; set; }

        [Collation("nocase")]
        public string TestSearchText { get; set; }

        [Collation("nocase")]
        public string Memo { get; set; }
        [Collation("nocase")]
        public string Tester { get; set; }
        [Collation("nocase")]
        public string SerialNumber { get; set; }
        [Collation("nocase")]
        public string SignatureNotes { get; set; }
        public byte[] CustomerSignature { get; set; }
        public byte[] EmployeeSignature { get; set; }
        [Collation("nocase")]
        public string CustomerName { get; set; }
        [Collation("nocase")]
        public string MobileRecid { get; set; }
        public DateTime Date { get; set; }

        [Collation("nocase")]
        public string TestDefinitionCode { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        public double Meter { get; set; }

        public double OriginalMeter { get; set; }


        public OverallResultEnum OverallResult { get; set; }

        [Collation("nocase")]
        public string JobNo { get; set; }

        /// <summary>
        /// Not a column. The constructor gives it an empty list, so a new state starts with no
        /// result lines.
        /// </summary>
        [Ignore]
        public List<TestResultLine> Results { get; set; }

        [Collation("nocase")]
        public string LinkRecId { get; set; }

        [Ignore]
        public TestDefinition TestDefinition { get; set; }

        [Ignore]
        public StockItem Item { get; set; }

        [Collation("nocase")]
        public string JobWizardFormStateTestKey { get; set; }

        public int ParentTransactionId { get; set; }

        public bool FinishOnSave { get; set; }

        [Collation("nocase")]
        public string PODNo { get; set; }

        [Collation("nocase")]
        public string ContNo { get; set; }

        public bool Signature { get; set; }

        public int JourneyType { get; set; }

        public bool IsCustomerEquipment { get; set; }

        public int OnSiteServiceRepair { get; set; }

        public bool IsXHire { get; set; }

        [Collation("nocase")]
        public string WSJShortDesc { get; set; }

        public int RequiresApproval { get; set; }

        public bool ExecuteTransaction { get; set; }

        /// <summary>
        /// Search texts and WSJShortDesc start as empty strings rather than null, and Date is set
        /// to the local time at creation.
        /// </summary>
        public TestFormState()
        {
            ItemSearchText = string.Empty;
            TestSearchText = string.Empty;
            Date = DateTime.Now;
            Results = new List<TestResultLine>();
            OnSiteServiceRepair = 0;
            WSJShortDesc = string.Empty;
        }
    }
}

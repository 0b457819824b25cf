using System;
using System.Collections.Generic;
using SQLite;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.ProofOfDelivery
{
    /// <summary>
    /// Checklist form state.
    /// </summary>
    public class ChecklistFormState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChecklistFormState"/> class.
        /// </summary>
        public ChecklistFormState()
        {
            // Search text starts empty so the search controls begin blank, and Date defaults to
            // when the state was created.
            ItemSearchText = string.Empty;
            TestSearchText = string.Empty;
            Date = DateTime.Now;
            // Results is marked Ignore, so it is not stored by SQLite and is empty again when a
            // row is read back.
            Results = new List<TestResultLine>();
        }

        /// <summary>
        /// The state enum.
        /// </summary>
        public enum StateEnum
        {
            /// <summary>
            /// Value indicating the page should only show Search controls
            /// </summary>
            Search,

            /// <summary>
            /// Value indicating the page should only show Test controls
            /// </summary>
            Test
        }

        /// <summary>
        /// Over all result enum.
        /// </summary>
        public enum OverallResultEnum
        {
            /// <summary>
            /// Fail.
            /// </summary>
            Fail = 0,

            /// <summary>
            /// Pass.
            /// </summary>
            Pass = 1
        }

        /// <summary>
        /// Gets or sets indexed value of the selected next colour.
        /// </summary>
        public int SelectedNextColourIndex { get; set; } = -1;

        /// <summary>
        /// Gets or sets indexed value of the selected service.
        /// </summary>
        public int SelectedServiceIndex { get; set; } = -1;

        /// <summary>
        /// Gets or sets the selected service details.
        /// </summary>
        [Ignore]
        public ServiceInfo SelectedServiceInfo { get; set; }

        /// <summary>
        /// Gets or sets serialized SelectedServiceInfo to allow for state to be persisted in the database.
        /// </summary>
        public string SerializedSelectedServiceInfo { get; set; }

        /// <summary>
        /// Gets or sets service info list.
        /// </summary>
        [Ignore]
        public List<ServiceInfo> ServiceInfoList { get; set; }

        /// <summary>
        /// Gets or sets the serialized service info list.
        /// </summary>
        public string SerializedServiceInfoList { get; set; }

        /// <summary>
        /// Gets or sets service type.
        /// </summary>
        public int ServiceType { get; set; }

        /// <summary>
        /// Gets or sets the service description.
        /// </summary>
        [Collation("nocase")]
        public string ServiceDescription { get; set; }

        /// <summary>
        /// Gets or sets the drop down test codes.
        /// </summary>
        [Ignore]
        public List<string> DropDownTestCodes { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the serialized drop down test codes.
        /// </summary>
        public string SerializedDropDownTestCodes { get; set; }

        /// <summary>
        /// Gets or sets the selected index in the drop down test codes.
        /// </summary>
        public int SelectTestCodeIndex { get; set; }

        /// <summary>
        /// Gets or sets which part of the form state should be shown
        /// </summary>
        public StateEnum State { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the transaction was executed by the form.
        /// Indicates whether the state is the point in the process where the column should be appended.
        /// </summary>
        public bool ExecutedTransaction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether how the whole form begins auto saving.
        /// </summary>
        public bool BeginAutoSave { get; set; }

        /// <summary>
        /// Gets or sets the item search text.
        /// </summary>
        [Collation("nocase")]
        public string ItemSearchText { get; set; }

        /// <summary>
        /// Gets or sets the test search text.
        /// </summary>
        [Collation("nocase")]
        public string TestSearchText { get; set; }

        /// <summary>
        /// Gets or sets the memo.
        /// </summary>
        [Collation("nocase")]
        public string Memo { get; set; }

        /// <summary>
        /// Gets or sets the name of the tester.
        /// </summary>
        [Collation("nocase")]
        public string Tester { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        [Collation("nocase")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the signature notes.
        /// </summary>
        [Collation("nocase")]
        public string SignatureNotes { get; set; }

        /// <summary>
        /// Gets or sets the customer signature image.
        /// </summary>
        public byte[] CustomerSignature { get; set; }

        /// <summary>
        /// Gets or sets the employee signature image.
        /// </summary>
        public byte[] EmployeeSignature { get; set; }

        /// <summary>
        /// Gets or sets the name of the cutomer.
        /// </summary>
        [Collation("nocase")]
        public string CustomerName { get; set; }

        /// <summary>
        /// Gets or sets the mobile record id that was used to create a service job.
        /// </summary>
        [Collation("nocase")]
        public string MobileRecid { get; set; }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the test definition code.
        /// </summary>
        [Collation("nocase")]
        public string TestDefinitionCode { get; set; }

        /// <summary>
        /// Gets or sets the item number.
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }

        /// <summary>
        /// Gets or sets the meter.
        /// </summary>
        public double Meter { get; set; }

        /// <summary>
        /// Gets or sets the original value of meter.
        /// </summary>
        public double OriginalMeter { get; set; }

        /// <summary>
        /// Gets or sets the objects of results.
        /// </summary>
        [Ignore]
        public List<TestResultLine> Results { get; set; }

        /// <summary>
        /// Gets or sets the test definition.
        /// </summary>
        [Ignore]
        public TestDefinition TestDefinition { get; set; }

        /// <summary>
        /// Gets or sets the item.
        /// </summary>
        [Ignore]
        public StockItem Item { get; set; }

        /// <summary>
        /// Gets or sets the overall result.
        /// </summary>
        public OverallResultEnum OverallResult { get; set; }

        /// <summary>
        /// Gets or sets the job number.
        /// </summary>
        [Collation("nocase")]
        public string JobNo { get; set; }

        /// <summary>
        /// Gets or sets the link record id.
        /// Used to link a test form state to the form state where the link key was generated on a test.
        /// </summary>
        [Collation("nocase")]
        public string LinkRecId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the key of the item on the previous Test page.
        /// </summary>
        [Collation("nocase")]
        public string JobWizardFormStateTestKey { get; set; }

        /// <summary>
        /// Gets or sets the transaction that was the origin of the times
        /// recorded against each service line.
        /// </summary>
        public int ParentTransactionId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the job should be closed when saving a journey.
        /// </summary>
        public bool FinishOnSave { get; set; }
    }
}

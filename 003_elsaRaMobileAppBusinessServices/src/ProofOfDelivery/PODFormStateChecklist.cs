namespace elsaRa.Mobile.AppBusinessServices.ProofOfDelivery
{
    using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
    using elsaRa.Mobile.CommonData.Models;
    using SQLite;

    /// <summary>
    /// PODFormStateChecklist model.
    /// </summary>
    public class PODFormStateChecklist : ModelBase
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="PODFormStateChecklist"/> class.
        /// </summary>
        public PODFormStateChecklist()
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PODFormStateChecklist"/> class.
        /// </summary>
        /// <param name="podNo">The proof of del number.</param>
        /// <param name="contNo">The contract number.</param>
        /// <param name="itemNo">The item number.</param>
        /// <param name="testCode">The test code.</param>
        /// <param name="testTitle">The test title.</param>
        /// <param name="passed">If the check passed.</param>
        /// <param name="alreadyPassed">If the item state has already passed.</param>
        /// <param name="journeyType">The journey type.</param>
        /// <param name="xHireItem">If the item is a third party item.</param>
        public PODFormStateChecklist(long podNo, string contNo, string itemNo, string testCode, string testTitle, bool passed, bool alreadyPassed, ProofOfDelType journeyType, bool xHireItem)
        {
            // PODRecId, ParentRecId and the inspection flags are not set here and must be filled
            // in by the caller.
            this.PODNo = podNo;
            this.ItemNo = itemNo;
            this.TestCode = testCode;
            this.TestTitle = testTitle;
            this.ContNo = contNo;
            this.Passed = passed;
            this.AlreadyPassed = alreadyPassed;
            this.JourneyType = journeyType;
            this.XHireItem = xHireItem;
        }

        /// <summary>
        /// Gets or sets the POD record id.
        /// </summary>
        [Collation("nocase")]
        public string PODRecId { get; set; }

        /// <summary>
        /// Gets or sets the POD number.
        /// </summary>
        [Collation("nocase")]
        public long PODNo { get; set; }

        /// <summary>
        /// Gets or sets the contract number.
        /// </summary>
        [Collation("nocase")]
        public string ContNo { get; set; }

        /// <summary>
        /// Gets or sets the item number.
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }

        /// <summary>
        /// Gets or sets the parent record id.
        /// </summary>
        [Collation("nocase")]
        public string ParentRecId { get; set; }

        /// <summary>
        /// Gets or sets the test code.
        /// </summary>
        [Collation("nocase")]
        public string TestCode { get; set; }

        /// <summary>
        /// Gets or sets the test title.
        /// </summary>
        public string TestTitle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether pass.
        /// </summary>
        public bool Passed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is an inspection (or a checklist).
        /// </summary>
        public bool Inspection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether an extended test definition is used.
        /// </summary>
        public bool ExtendedTestDefinition { get; set; }

        /// <summary>
        /// Gets or sets the mobile record id that was used to create a service job.
        /// </summary>
        public string MobileRecId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to trigger edit of the serial number to cover cases where
        /// an item with the serial number of had already passed its test but someone continues.
        /// </summary>
        public bool AlreadyPassed { get; set; }

        /// <summary>
        /// Gets or sets the type of the proof of delivery journey/
        /// </summary>
        public ProofOfDelType JourneyType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether xHire item.
        /// </summary>
        public bool XHireItem { get; set; }
    }
}

/*
 * Describes one SQLite-mapped row holding a user's licence, session details and permission flags.
 * Most text columns compare case-insensitively, two detail objects are kept off the table, and two
 * identifier properties replace members inherited from ModelBase.
 */
using SQLite;
using System;

namespace elsaRa.Mobile.CommonData.Models
{
    public class UserLicence : ModelBase
    {
        /// <summary>
        /// The nocase collation makes SQLite equality and sorting on this column ignore ASCII
        /// letter case, so "ABC" and "abc" match.
        /// </summary>
        [Collation("nocase")]
        public string SessionId { get; set; }
        [Collation("nocase")]
        public string DeviceId { get; set; }
        [Collation("nocase")]
        public string EnableString { get; set; }
        /// <summary>
        /// The new modifier hides the inherited member of this name, so code holding the object as
        /// ModelBase reads the base property instead.
        /// </summary>
        public new string InspUserRecID { get; set; }
        public bool LoggedIn { get; set; }
        public DateTime TimeLoggedIn { get; set; }
        [Collation("nocase")]
        public string Username { get; set; }
        [Collation("nocase")]
        public string GroupName { get; set; }
        [Collation("nocase")]
        public string Password { get; set; }
        [Collation("nocase")]
        public string DepotAccess { get; set; }
        public bool AllowTransactionDelete { get; set; }
        public bool CantDeclineMessages { get; set; }
        public bool CanRemoveItems { get; set; }
        public bool CaptureUsersLocation { get; set; }
        public bool CanRemoveWOPAlloc { get; set; }
        [Collation("nocase")]
        public string LanguageId { get; set; }
        public bool CanDeAllocateItems { get; set; }
        public bool MandatoryInspection { get; set; }
        public bool CannotSkipEmailing { get; set; }
        public DateTime LastInspectionDate { get; set; }
        public new string RecID { get; set; }
        /// <summary>
        /// Ignore keeps this property out of the table, so it is neither stored nor loaded with the
        /// row and must be set separately.
        /// </summary>
        [Ignore]
        public HumanResource HumanResourceDetails { get; set; }
        [Ignore]
        public MenuAccessDetails MenuAccess { get; set; }
        public string StockItemNumber { get; set; }
        public bool CanMarkItemsBeyondRepair { get; set; }
        public bool UseCollectionOffhire { get; set; }
        public bool UseOHNCOffhire { get; set; }
        public bool TimeoutInForeground { get; set; }
        public DateTime LastTransactionDate { get; set; }
        public int FailedLoginAttempts { get; set; }
    }
}

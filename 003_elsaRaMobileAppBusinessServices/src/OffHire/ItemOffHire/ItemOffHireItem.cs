/*
 * Off-hire item extended with a processing status and contract line details such as delivery name,
 * references, project data, package group and hire date.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire
{
    public class ItemOffHireItem : OffHireItem
    {
        /// <summary>
        /// Each status has an explicit number, so reordering the members does not change their
        /// values.
        /// </summary>
        public enum StatusEnum
        {
            Outstanding = 0,
            Processing = 1,
            OK = 2,
            Error = 3,
            Search = 4,
            BreakPackageGroup = 5,
            OffHired = 6,
            Rejected = 7,
            HireOut = 8,
            Staged = 9,
            AlreadyHiredOut = 10
        }

        public StatusEnum Status { get; set; }

        // extra details
        public String DelName { get; set; }

        public String TheirRef { get; set; }

        public string ProjectNo { get; set; }

        public string ProjectDesc { get; set; }

        public string ProjectGroupName { get; set; }

        public string Details { get; set; }

        public string PackageGroup { get; set; }

        public string InputItemNo { get; set; }

        public DateTime HireDate { get; set; }

        public bool IsUnused { get; set; }
    }
}

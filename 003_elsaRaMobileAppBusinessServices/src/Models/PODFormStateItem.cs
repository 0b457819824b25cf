/*
 * Holds one item row's state on a proof-of-delivery form as a SQLite table row: contract and group
 * details, five quantity figures, test results and flags for grouping, checking and editing. Text
 * columns compare without regard to case, and GetGroupName joins the group and contract fields
 * into one label.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class PODFormStateItem : ModelBase, IAccessoryModel
    {
        /// <summary>
        /// NOCASE collation makes SQLite ignore ASCII letter case when it compares or sorts this
        /// column, so "c100" and "C100" match in queries.
        /// </summary>
        [Collation("nocase")]
        public string ContNo { get; set; }

        [Collation("nocase")]
        public string ProjectGroupName { get; set; }

        [Collation("nocase")]
        public string Memo { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        public double OriginalQuantity { get; set; }

        public double DeliveredQuantity { get; set; }

        public double DamagedQuantity { get; set; }

        public double UnwantedQuantity { get; set; }

        public double CollectedQuantity { get; set; }

        [Collation("nocase")]
        public string Type { get; set; }

        public bool IsXHire { get; set; }

        public bool AllowQuantityEdit { get; set; }

        [Collation("nocase")]
        public string ContItemRecId { get; set; }

        [Collation("nocase")]
        public string ParentContItemRecId { get; set; }

        public bool FirstInGroup { get; set; }

        public bool LastInGroup { get; set; }

        public bool Unique { get; set; }

        public bool Checked { get; set; }

        public bool HasDefectChecks { get; set; }

        public double RequiredImageCount { get; set; }

        [Collation("nocase")]
        public string SubGrp { get; set; }

        public int RowOrder { get; set; }

        [Collation("nocase")]
        public string ManualTileRecid { get; set; }

        public bool Override { get; set; }

        public string TestCode { get; set; }

        public string TestStatus { get; set; }

        public string TestCertNo { get; set; }

        public bool NotCounted { get; set; }

        public bool IsNCEnabled { get; set; }

        /// <summary>
        /// Builds a label from ProjectGroupName and ContNo, falling back to ContNo alone when there
        /// is no group name.
        /// </summary>
        public string GetGroupName()
        {
            // A null or empty group name returns ContNo unchanged, which can itself be null.
            if (string.IsNullOrEmpty(ProjectGroupName))
            {
                return ContNo;
            }

            // For example, ProjectGroupName "Site A" with ContNo "C100" gives "Site A (C100)".
            return $"{ProjectGroupName} ({ContNo})";
        }
    }
}

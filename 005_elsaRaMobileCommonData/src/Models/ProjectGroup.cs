/*
 * Links a project number to a contract number under a group name and a group type. The text
 * columns compare case-insensitively.
 */
using SQLite;
using System;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ProjectGroup : ModelBase
    {
        #region Properties

        [Collation("nocase")]
        public string ProjectNo { get; set; }

        [Collation("nocase")]
        public string ContNo { get; set; }

        [Collation("nocase")]
        public string GroupName { get; set; }

        public ProjectGroupTypeEnum Type { get; set; }

        #region ProjectGroupTypeEnum

        /// <summary>
        /// Only the values 0–3 are distinct. QO, OnHire, QOOrder, OnHireOrder, Estimate and
        /// Contract are aliases, so, for example, Contract and OnHire both equal HireContract (1).
        /// </summary>
        public enum ProjectGroupTypeEnum
        {
            HireEstimate = 0,
            HireContract = 1,
            SalesEstimate = 2,
            SalesOrder = 3,
            QO = HireEstimate,
            OnHire = HireContract,
            QOOrder = SalesEstimate,
            OnHireOrder = SalesOrder,
            Estimate = HireEstimate,
            Contract = HireContract
        }

        #endregion
        #endregion
    }
}

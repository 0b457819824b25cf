/*
 * One stored row per job in the "my jobs" list, holding display text, completion flags and the
 * values used for sorting.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System;

namespace elsaRa.Mobile.Core.Workshop
{
    public class MyJobsFormStateItem : ModelBase
    {
        #region Constructor and Public Fields

        /// <summary>
        /// The case-insensitive collation makes database comparisons on these text columns ignore
        /// letter case.
        /// </summary>
        [Collation("nocase")]
        public string JobNo { get; set; }

        [Collation("nocase")]
        public string Title { get; set; }

        [Collation("nocase")]
        public string Details1 { get; set; }

        [Collation("nocase")]
        public string Details2 { get; set; }

        public bool Complete { get; set; }

        public bool PartiallyComplete { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        /// <summary>
        /// SentDate is DateTime.MaxValue for jobs with no reminder message.
        /// </summary>
        public DateTime SentDate { get; set; }

        public DateTime JobDate { get; set; }
        public string JobTime { get; set; } = string.Empty;
        #endregion
    }
}

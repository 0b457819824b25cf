/*
 * A project row stored through sqlite-net. Its text columns compare case-insensitively, and its
 * groups are held only in memory.
 */
using SQLite;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    public class Project : ModelBase
    {
        #region Properties

        /// <summary>
        /// Every mapped string starts empty rather than null, and Groups starts as an empty list,
        /// so a new instance can be read without null checks.
        /// </summary>
        public Project()
        {
            this.ProjectNo = string.Empty;
            this.Acct = string.Empty;
            this.AcctName = string.Empty;
            this.Description = string.Empty;
            this.DelAddr1 = string.Empty;
            this.DelPostCode = string.Empty;
            this.Groups = new List<ProjectGroup>();
        }

        /// <summary>
        /// With the nocase collation, SQLite comparisons and ordering on this column ignore ASCII
        /// letter case, so 'p100' matches 'P100'.
        /// </summary>
        [Collation("nocase")]
        public string ProjectNo { get; set; }

        [Collation("nocase")]
        public string Acct { get; set; }

        [Collation("nocase")]
        public string AcctName { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        [Collation("nocase")]
        public string DelAddr1 { get; set; }

        [Collation("nocase")]
        public string DelPostCode { get; set; }

        #region Groups

        /// <summary>
        /// Not a table column, so sqlite-net never fills it. After loading, it holds only the empty
        /// list set by the constructor until code adds groups.
        /// </summary>
        [Ignore]
        public List<ProjectGroup> Groups { get; set; }

        #endregion

        #endregion
    }
}

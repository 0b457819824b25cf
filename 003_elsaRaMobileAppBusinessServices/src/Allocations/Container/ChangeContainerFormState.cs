/*
 * Persisted state of the change-container form; the text columns compare case-insensitively in
 * SQLite.
 */
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Container
{
    public partial class ChangeContainerFormState : ModelBase
    {
        #region Construction
        public ChangeContainerFormState()
        {
            Items = new List<ChangeContainerFormStateItem>();
        }
        #endregion

        #region Data
        public StateEnum State { get; set; }

        [SQLite.Collation("nocase")]
        public string ContNo { get; set; }
        [SQLite.Collation("nocase")]
        public string Container { get; set; }
        [SQLite.Collation("nocase")]
        public string ItemSearchText { get; set; }

        /// <summary>
        /// Neither the contract nor the item list is stored with this row; the controller flushes
        /// the items separately and fetches the contract again on load.
        /// </summary>
        [SQLite.Ignore]
        public Contract Contract { get; set; }
        [SQLite.Ignore]
        public List<ChangeContainerFormStateItem> Items { get; set; }
        #endregion
    }
}

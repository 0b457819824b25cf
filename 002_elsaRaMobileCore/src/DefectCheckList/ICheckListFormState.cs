using SQLite;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.Core.DefectCheckList
{
    // Used internal form state and also for temp state, when items 
    // are marked for faults.  
    public interface ICheckListFormState
    {
        /// <summary>
        /// With the nocase collation, SQLite compares these text columns case-insensitively.
        /// </summary>
        [Collation("nocase")]
        string ContNo { get; set; }

        /// <summary>
        /// Ignore keeps the list out of the table, so it must be stored or rebuilt separately.
        /// </summary>
        [Ignore]
        List<ChecklistItem> Checklist { get; set; }

        byte[] ChecklistSignature { get; set; }

        [Collation("nocase")]
        string ChecklistNotes { get; set; }

        DateTime EntryDate { get; set; }

        [Collation("nocase")]
        string CIRecId { get; set; }
    }
}

/*
 * Holds the persisted state of the defect delivery form: the signature, notes and identifiers
 * stored as a single record, plus an in-memory checklist that is saved on its own.
 */
using SQLite;
using elsaRa.Mobile.Core.DefectCheckList;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.Core.POD
{
    public class DefectDeliveryFormState : ModelBase, ICheckListFormState
    {
        /// <summary>
        /// DefectDelivery is the zero value, so a new state starts there; SaveDefect moves it to
        /// Saved.
        /// </summary>
        public enum StateEnum : int
        {
            DefectDelivery,
            Saved
        }

        public StateEnum State { get; set; }

        /// <summary>
        /// Excluded from the SQLite table mapping, so the controller loads and flushes these rows
        /// itself.
        /// </summary>
        [Ignore]
        public List<ChecklistItem> Checklist { get; set; }

        public byte[] ChecklistSignature { get; set; }

        [Collation("nocase")]
        public string ChecklistNotes { get; set; }

        [Collation("nocase")]
        public string CIRecId { get; set; }

        [Collation("nocase")]
        public string ContNo { get; set; }

        public DateTime EntryDate { get; set; }

        [Collation("nocase")]
        public string GrpCode { get; set; }

        /// <summary>
        /// Indicates whether or not the check list was no proceeded with, or proceeded with
        /// </summary>
        [Collation("nocase")]
        public bool Checked { get; set; }
    }
}

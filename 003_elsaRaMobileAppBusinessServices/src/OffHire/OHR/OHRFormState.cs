using System;
using System.Collections.Generic;
using SQLite;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.OHR
{
    //Model to keep track of form state thru forms - i.e. what has (and hasn't) been done in main header OHRFormState.
    public class OHRFormState : elsaRa.Mobile.CommonData.Models.ModelBase, ISignatureControllerState
    {
        /// <summary>
        /// Starts with an empty request number and item list so a new state can be saved and its
        /// items added to without null checks; StartDate is stamped when the state is created.
        /// </summary>
        public OHRFormState()
        {
            OHRNo = string.Empty;
            Items = new List<OHRFormStateItem>();
            StartDate = DateTime.Now;
        }

        /// <summary>
        /// Case-insensitive collation makes lookups and comparisons on the request number ignore
        /// letter case in SQLite.
        /// </summary>
        [Collation("nocase")]
        public string OHRNo { get; set; }

        [Collation("nocase")]
        public string JourneyNo { get; set; }
        public byte[] CustomerSignature { get; set; }
        public byte[] EmployeeSignature { get; set; }
        public DateTime StartDate { get; set; }

        [Collation("nocase")]
        public string SignatureNotes { get; set; }

        [Collation("nocase")]
        public string CustomerName { get; set; }
        /// <summary>
        /// The request, its items and photos are not stored in this table; they must be reloaded or
        /// rebuilt after the state is read back.
        /// </summary>
        [Ignore]
        public OffhireRequest OHR { get; set; }
        [Ignore]
        public List<OHRFormStateItem> Items { get; set; }
        [Ignore]
        public List<PhotoDTO> ItemImages { get; set; }
        public StateEnum State { get; set; }

        /// <summary>
        /// Initial until a request has been loaded into this state; new values should be added at
        /// the end, as the state is stored as a number.
        /// </summary>
        public enum StateEnum
        {
            Initial,
            OHRLoaded
        }
    }

    //Model to keep track of items thru forms - i.e. which items have been scanned and which ones have not!
    public class OHRFormStateItem : elsaRa.Mobile.AppBusinessServices.Models.ContractOffHireItem
    {
        public string ContNo { get; set; }
        public string JourneyNumber { get; set; }
        public string ExchangeItemRecId { get; set; }
        public string ContractDelEmail { get; set; }
        public string MobileRecid { get; set; }
        public string OIRecID { get; set; }
        public string TestRecId { get; set; }
    }
}

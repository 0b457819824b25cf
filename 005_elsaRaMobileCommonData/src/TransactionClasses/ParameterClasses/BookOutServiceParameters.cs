/*
 * Settable inputs keyed by HistoryRecId, with quantity, odometer reading, dates, user details and
 * several flags.
 */
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class BookOutServiceParameters
    {
        public string HistoryRecId { get; set; }
        public decimal Quantity { get; set; }
        public decimal OdoMeter { get; set; }
        public string Depot { get; set; }
        public DateTime LastServiceDate { get; set; }
        public string Details { get; set; }
        public string Username { get; set; }
        public DateTime TranDate { get; set; }
        public bool UpdateLastService { get; set; }
        /// <summary>
        /// CurrentColour and CurrentDueDate are nullable, so null marks an absent value;
        /// LastServiceDate and TranDate are not nullable and read DateTime.MinValue when unset.
        /// </summary>
        public decimal? CurrentColour { get; set; }
        public DateTime? CurrentDueDate { get; set; }
        public bool FromExtendedTest { get; set; }
        public bool BookOutFail { get; set; }
        public string UserLanguageId { get; set; }
        /// <summary>
        /// ServiceType is a string here, while the book-in parameters hold a nullable decimal.
        /// </summary>
        public string ServiceType { get; set; }
    }
}

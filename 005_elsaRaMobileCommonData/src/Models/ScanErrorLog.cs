/*
 * Records one scan error: the account and contract, the item and quantity, who logged it and when,
 * and the source screen, value and message.
 */
using System;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ScanErrorLog
    {
        public string Acct { get; set; }

        public string AcctName { get; set; }

        public string ContNo { get; set; }

        public DateTime DateLogged { get; set; }

        public string ItemDesc { get; set; }

        public string ItemNo { get; set; }

        public string LoggedBy { get; set; }

        public string LogMemo { get; set; }

        /// <summary>
        /// Held as a double, unlike the decimal quantities on other models.
        /// </summary>
        public double Qty { get; set; }

        /// <summary>
        /// A Guid rather than a string; it is Guid.Empty until assigned.
        /// </summary>
        public Guid RecId { get; set; }

        public string ScreenMessage { get; set; }

        public string SourceScreen { get; set; }

        public int SourceValue { get; set; }
    }
}

/*
 * Row model for one journey item, stored in a local SQLite table through sqlite-net attributes. It
 * inherits an auto-increment Id and a lazily generated GUID Key. Most text columns use nocase
 * collation, so lookups by item number, step, target or record id ignore letter case. The item
 * links to other rows through string record ids such as CIRecid, POPCIRecid, ParItem, JrnItemRecId
 * and OrderRecId, and keeps its collection and delivery times as text.
 */
using SQLite;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses;

namespace elsaRa.Mobile.CommonData.Models
{
    public class JourneyItem : ModelBase
    {
        /// <summary>
        /// Values of ItemStatus; an unset status (0 or null) is not scanned.
        /// </summary>
        public enum ItemStatusEnum
        {
            Scanned = 1
        }

        public JourneyItem()
        {

        }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string SubGroup { get; set; }

        public bool Kit { get; set; }

        /// <summary>
        /// SQLite applies a collation only when comparing text, so on this enum column, and on the
        /// numeric columns below, nocase has no effect unless the value is stored as text.
        /// </summary>
        [Collation("nocase")]
        public ContItemEnums.AllocItems AllocItems { get; set; }

        [Collation("nocase")]
        public string ItemDesc { get; set; }

        [Collation("nocase")]
        public string ItemDesc2 { get; set; }

        [Collation("nocase")]
        public string ItemDesc3 { get; set; }

        [Collation("nocase")]
        public string Notes { get; set; }

        [Collation("nocase")]
        public string StepId { get; set; }

        public int OrderIndex { get; set; }

        [Collation("nocase")]
        public string TargetId { get; set; }

        [Collation("nocase")]
        public string CIRecid { get; set; }

        [Collation("nocase")]
        public double RepeatDays { get; set; }

        [Collation("nocase")]
        public double POPQtyOrd { get; set; } //order qty

        [Collation("nocase")]
        public double POPQtyDel { get; set; } //delivery qty

        [Collation("nocase")]
        public string POPCIRecid { get; set; }


        [Collation("nocase")]
        public string ParItem { get; set; }
        public bool Unique { get; set; }
        public StockItemEnums.CorporateOHStatus OHStatus { get; set; }

        [Collation("nocase")]
        public JrnItemEnums.JrnItemType JrnItemType { get; set; }

        [Collation("nocase")]
        public string JrnItemRecId { get; set; }

        public string OrderRecId { get; set; }

		[Collation("nocase")]
		public string CICollTime { get; set; }

        [Collation("nocase")]
        public string CIDelTime { get; set; }

        /// <summary>
        /// Unlike CICollTime and CIDelTime, this has no nocase collation, so SQLite compares it
        /// with the default case-sensitive collation.
        /// </summary>
        public string Time { get; set; }

        [Collation("nocase")]
        public string StepReference { get; set; }
        /// <summary>
        /// Held as a nullable int rather than ItemStatusEnum, so comparing with Scanned needs a
        /// cast, and values other than 1 can still be stored.
        /// </summary>
        public int? ItemStatus { get; set; }
        public bool CICollFixed { get; set; }
        public ContItemEnums.ContItemType ContItemType { get; set; }
        public bool ExtXh { get; set; }
    }
}

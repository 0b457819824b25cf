/*
 * Maps one route line item to a SQLite row, linked to its group through SequenceGroupKey; the last
 * four properties are marked Ignore and so never reach the table.
 */
using SQLite;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.CommonData.Models.RouteModels
{
    public class RouteItemModel : ModelBase
    {
        /// <summary>
        /// Named values for Status: pending 0, complete 1, missed 2, skipped 3. Status is a
        /// nullable decimal, so a null Status equals none of them.
        /// </summary>
        public const int StatusPending = 0;
        public const int StatusComplete = 1;
        public const int StatusMissed = 2;
        public const int StatusSkipped = 3;

        [Collation("nocase")]
        public string SequenceGroupKey { get; set; }

        [Collation("nocase")]
        public string RouteItemRecId { get; set; }

        [Collation("nocase")]
        public string ItemNumber { get; set; }

        [Collation("nocase")]
        public string ServiceTypeDesc { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        [Collation("nocase")]
        public decimal? Status { get; set; }

        [Collation("nocase")]
        public string CriticalTime { get; set; }

        [Collation("nocase")]
        public string Memo { get; set; }

        [Collation("nocase")]
        public bool Valid { get; set; }

        public string LinkRecId { get; set; }

        public string ServiceType { get; set; }

        public bool ReadOnly { get; set; }

        [Collation("nocase")]
        public decimal? DocNo2 { get; set; }

        [Collation("nocase")]
        public decimal? DocNo4 { get; set; }

        [Collation("nocase")]
        public decimal? ContItemStatus { get; set; }

        /// <summary>
        /// Quantity and the three properties after it are not columns, so values set on them are
        /// lost when the row is saved and read back.
        /// </summary>
        [Ignore]
        public decimal Quantity { get; set; }

        [Ignore]
        public string ContNo { get; set; }

        [Ignore]
        public string EDate { get; set; }

        [Ignore]
        public string SDate { get; set; }
    }
}

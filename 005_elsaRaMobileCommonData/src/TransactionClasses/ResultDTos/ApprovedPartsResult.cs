/*
 * One approved part row, including stock, sub-group, quantity, barcode, supplier and price, with
 * UI selection flags. It is also used as a SQLite-mapped type.
 */
using System.Collections.Generic;
using SQLite;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class ApprovedPartsResult
    {
        public string RECID { get; set; }

        public string StkDesc { get; set; }

        public string SubGrpDesc { get; set; }

        public string SubGrpCode { get; set; }

        public int QTY { get; set; }

        public string Barcode { get; set; }

        /// <summary>
        /// SQLite's Ignore attribute keeps this list out of the table mapping, so it is never
        /// stored or loaded with the row.
        /// </summary>
        [Ignore]
        public List<string> MultipleBarcode { get; set; } 

        public string ItemNo { get; set; }

        public string Supplier { get; set; }

        public decimal BuyPrice { get; set; }

        public bool Selected { get; set; }
        public bool Highlight { get; set; }
    }
}

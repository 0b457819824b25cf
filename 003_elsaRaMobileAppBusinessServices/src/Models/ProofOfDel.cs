/*
 * Defines a delivery record stored in SQLite, with its type, order kind, signature bytes and text
 * fields that compare without regard to case, plus an image list kept outside the table.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class ProofOfDel : ModelBase
    {
        /// <summary>
        /// Images starts as an empty list, so code can add to it right after construction without a
        /// null check.
        /// </summary>
        public ProofOfDel()
        {
            this.Images = new List<ProofOfDelImage>();
        }

        /// <summary>
        /// The table stores these by their numeric value, so renumbering a member changes how
        /// existing rows read back.
        /// </summary>
        public enum ProofOfDelType
        {
            Delivery = 0,
            Collection = 1,
            Exchange = 2,
            ManualDelivery = 3,
            ManualCollection = 4,
            Return2 = 5,
            None = 6,
            OffHire = 7
        }

        /// <summary>
        /// The numbers are not in sequence: Manual is 16, not 4.
        /// </summary>
        public enum OrderTypeEnum
        {
            Contract = 1,
            Order = 2,
            Workshop = 3,
            Manual = 16
        }

        public long DocNo { get; set; }

        [Collation("nocase")]
        public string Depot { get; set; }

        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// The signature is kept as raw bytes in a blob column.
        /// </summary>
        public byte[] Signature { get; set; }

        [Collation("nocase")]
        public string Username { get; set; }

        [Collation("nocase")]
        public string InspRecId { get; set; }

        [Collation("nocase")]
        public string ContNo { get; set; }

        [Collation("nocase")]
        public string Acct { get; set; }

        [Collation("nocase")]
        public string AcctName { get; set; }

        [Collation("nocase")]
        public string PrintedName { get; set; }

        [Collation("nocase")]
        public string Notes { get; set; }

        public ProofOfDelType Type { get; set; }

        public OrderTypeEnum OrderType { get; set; }

        /// <summary>
        /// [Ignore] keeps this list out of the table, so loaded rows carry only the empty list
        /// until images are added separately.
        /// </summary>
        [Ignore]
        public List<ProofOfDelImage> Images { get; set; }

        public string VatReg { get; set; }

        public bool CustomCheckBox { get; set; }
    }
}

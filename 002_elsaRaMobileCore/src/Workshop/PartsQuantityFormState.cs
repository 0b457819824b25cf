/*
 * Stored state for a part-quantity form, holding the part identity, quantity values, a position,
 * item text and an issued flag.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.Core.Workshop
{
    public class PartsQuantityFormState : ModelBase
    {
        #region Constructor and Public Fields
        public PartsQuantityFormState()
        {
        }

        /// <summary>
        /// PartRecid and the item text columns compare without regard to case in the database.
        /// </summary>
        [Collation("nocase")]
        public string PartRecid { get; set; }

        public double Quantity { get; set; }

        public double CurrentQuantity { get; set; }

        public double QuantityToFollow { get; set; }

        public double CurrentQuantityToFollow { get; set; }

        public int Position { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string ItemDesc { get; set; }

        public bool Issued { get; set; }
        #endregion
    }
}

/*
 * Holds one additional charge line for a contract, which the controller builds from its loaded
 * state and SQLite stores as a row.
 */
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges
{
    public class AddedAdditionalCharge : CommonData.Models.ModelBase
    {
        /// <summary>
        /// With the nocase collation, SQLite compares this column, and the other text columns
        /// marked the same way, without regard to letter case.
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        public double Quantity { get; set; }

        public bool OverrideShortage { get; set; }

        [Collation("nocase")]
        public string ItemGroup { get; set; }

        [Collation("nocase")]
        public string ItemDepot { get; set; }

        public string StateKey { get; set; }

        public string Contno { get; set; }

        public string InspRecId { get; set; }

        public bool IsUnique { get; set; }
    }
}

/*
 * Item row tied to an OHReqNo, carrying contract, item, meter, barcode, journey and group details.
 * It also holds counts split into QtyOK, QtyDam and QtyLost, fuel flags, and test state. OIRecID
 * and ContractDelEmail start as empty strings and FuelComponents as an empty list, while the other
 * strings start null. ItemType is a nullable decimal, so an absent type stays null instead of
 * reading as zero.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    public class OHRItemResults : ModelBase
    {
        public string OIRecID { get; set; } = string.Empty;
        public string OHReqNo { get; set; }
        public string CIRecId { get; set; }
        public string ContNo { get; set; }
        public string ItemNo { get; set; }
        public string ItemDesc { get; set; }
        public decimal? ItemType { get; set; }
        public decimal Meter { get; set; }
        public bool Metered { get; set; }
        public string BarCode { get; set; }
        public string ParItem { get; set; }
        public decimal DaysUnAv { get; set; }
        public decimal Unique { get; set; }
        public decimal Qty { get; set; }
        public string JrnNo { get; set; }
        public decimal MobileImages { get; set; }
        public string GrpCode { get; set; }
        public string Memo { get; set; }
        public string ContractDelEmail { get; set; } = string.Empty;
        public bool FuelItem { get; set; }
        public string JrnItemRecid { get; set; }
        public bool FuelManagedItem { get; set; }
        public bool FuelManagedFuelItem { get; set; }
        public decimal QtyOK { get; set; }
        public decimal QtyDam { get; set; }
        public decimal QtyLost { get; set; }
        public string Damage { get; set; }
        public bool TestComplete { get; set; }
        public bool RequiresTest { get; set; }
        public List<StockFuelComponentItems> FuelComponents { get; set; } = new List<StockFuelComponentItems>();
    }
}

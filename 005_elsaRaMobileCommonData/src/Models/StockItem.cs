using System;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Stock item as the device keeps it. Each edition stores its own table (StockItemOffice,
    /// StockItemCorporate); the searches and controllers work on this shared base.
    /// </summary>
    public class StockItem : ModelBase
    {
        /// <summary>
        /// Values of StatusCode the service screens test for; they match
        /// StockItemEnums.CorporateItemStatus (InRepair 2, InService 3).
        /// </summary>
        public enum ItemStatusEnum
        {
            Repair = 2,
            Service = 3
        }

        public string RecId { get; set; }
        public string ItemNo { get; set; }
        public string Barcode { get; set; }
        public string SerialNo { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
        public string GrpCode { get; set; }
        public string PGroup { get; set; }
        public string PackageGroup { get; set; }
        public string CustomerCode { get; set; }
        public string Depot { get; set; }
        public string CurrentDepot { get; set; }
        public string BinCode { get; set; }
        public string Notes { get; set; }
        public StockItemEnums.ItemType Type { get; set; }
        public StockItemEnums.MobileItemType MobileItemType { get; set; }
        public int StatusCode { get; set; }
        public bool Unique { get; set; }
        public bool Active { get; set; }
        public bool Sold { get; set; }
        public bool NonStock { get; set; }
        public bool IsContainer { get; set; }
        public bool AllocateAll { get; set; }
        public decimal StockLevel { get; set; }
        public decimal ConStock { get; set; }
        public bool Metered { get; set; }
        public decimal Meter { get; set; }
        public double MeterTotal { get; set; }
        public double DaysUnav { get; set; }
        public DateTime LastServiceDate { get; set; }
        public string Test16 { get; set; }
        public string MandatoryInspectionTestCode { get; set; }
        public string OperatedPlantInspectionCode { get; set; }

        /// <summary>
        /// Items of a type that can no longer go on a contract (fixed asset only, sold, lost,
        /// template, scrapped or returned) cannot be allocated.
        /// </summary>
        public bool IsItemUnAllocatable()
        {
            switch (MobileItemType)
            {
                case StockItemEnums.MobileItemType.FAROnly:
                case StockItemEnums.MobileItemType.Sold:
                case StockItemEnums.MobileItemType.Lost:
                case StockItemEnums.MobileItemType.Template:
                case StockItemEnums.MobileItemType.Scrapped:
                case StockItemEnums.MobileItemType.Returned:
                    return true;
                default:
                    return false;
            }
        }
    }
}

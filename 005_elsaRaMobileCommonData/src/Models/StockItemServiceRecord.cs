/*
 * Plain data for one booked-in item, read by the service screens; the services due are held as
 * JSON text, and the supplier recalls are attached apart from the stored columns.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// An item booked in for service or repair, as the server sends it for the service screens.
    /// </summary>
    public class StockItemServiceRecord : ModelBase
    {
        /// <summary>
        /// Repair and Service share the numbers of ServiceRepairTypeEnum; the two others follow.
        /// </summary>
        public enum ServiceTypeEnum
        {
            /// <summary>
            /// Repair 2 and Service 3 are also the numbers of StockItem.ItemStatusEnum, so an
            /// item's status code and this type line up for those two.
            /// </summary>
            Repair = 2,
            Service = 3,
            OwnEquipment = 4,
            OutsideService = 5
        }

        public string InspRecId { get; set; }
        public string ItemNo { get; set; }
        public string Barcode { get; set; }
        public string SerialNo { get; set; }
        public string GrpCode { get; set; }
        public string ItemDesc1 { get; set; }
        public string ItemDesc2 { get; set; }
        public string ItemDesc3 { get; set; }
        public string Depot { get; set; }
        public string ContNo { get; set; }
        public string CIRecId { get; set; }
        public string OHInfoMobileRecId { get; set; }
        public ServiceTypeEnum Type { get; set; }
        public decimal ServiceType { get; set; }
        public string ServiceCode { get; set; }
        public string SRDescription { get; set; }
        public string Details { get; set; }
        public string TestCode { get; set; }
        public bool InspectionTest { get; set; }
        public int TestRecordCount { get; set; }
        public int PassedTest { get; set; }
        public bool FailedTests { get; set; }
        public bool AwaitingApproval { get; set; }
        public double Qty { get; set; }
        public bool Unique { get; set; }
        public bool IsItemMetered { get; set; }
        public decimal Meter { get; set; }
        public bool IsCustomerEquipment { get; set; }
        public decimal OfficeStockType { get; set; }
        /// <summary>
        /// Holds the numbers of LocationStatusEnum, but book-in also writes 1 for a repair on site,
        /// which that enum does not name, so casting 1 gives an unnamed value.
        /// </summary>
        public byte OnSite { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Nullable, unlike StockItem.LastServiceDate, so a record may carry no last service date.
        /// </summary>
        public DateTime? LastServiceDate { get; set; }

        /// <summary>
        /// JSON list of the services due on the item.
        /// </summary>
        public string ServicesDueList { get; set; }

        /// <summary>
        /// The SQLite Ignore attribute keeps the list out of the table, so after a load it stays
        /// null until something sets it.
        /// </summary>
        [Ignore]
        public List<SupplierRecallDTO> SupplierRecalls { get; set; }
    }
}

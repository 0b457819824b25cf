using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Parameters used when ServiceRepairProcessor updates stock during TakeItemOutOfService
    /// </summary>
    public class TakeItemOutOfServiceParameters
    {
        /// <summary>
        /// Stock update for taking an item out of service.
        /// </summary>
        public string ItemNo { get; set; }
        public string InspRecID { get; set; }
        /// <summary>
        /// Used by xHireStockRepository
        /// </summary>
        public decimal Quantity { get; set; }
        /// <summary>
        /// Used by xHireStockRepository
        /// </summary>
        public bool UpdateLastSer { get; set; }
        /// <summary>
        /// Used by xHireStockRepository
        /// </summary>
        public DateTime LastServiceDate { get; set; }
        /// <summary>
        /// Used by xHireStockRepository
        /// </summary>
        public decimal MeterReading { get; set; }
        /// <summary>
        /// Used by xHireStockRepository
        /// </summary>
        public string Depot { get; set; }
        /// <summary>
        /// Used by xHireStockRepository
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Type needs some amount of values. {Into Repair = 0; Condition = 1; Lost = 2; Into Service = 3; Into Rejects 5; Complete Repair = 7 }
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// Used by xHireStockRepository
        /// </summary>
        public string Memo { get; set; }
        /// <summary>
        /// Used by xHireStockRepository
        /// </summary>
        public bool BookOutFail { get; set; }

        /// <summary>
        /// Recalls go with the item; this list is not initialised, so it is null unless a caller
        /// assigns it.
        /// </summary>
        public List<SupplierRecallDTO> SupplierRecalls { get; set; }

        /// <summary>
        /// A decimal, unlike Type, which is an int.
        /// </summary>
        public decimal ServiceType { get; set; }
    }
}

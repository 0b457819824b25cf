/*
 * Settable inputs tagged by a ServiceRepairTypeEnum Type, with an item, depot, quantity, three
 * dates, a user and optional codes.
 */
using elsaRa.Mobile.CommonData.Enums;
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class BookInServiceParameters
    {
        public ServiceRepairTypeEnum Type { get; set; }
        public string ItemNumber { get; set; }
        public string Depot { get; set; }
        public decimal Quantity { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime TranDate { get; set; }
        public string UserName { get; set; }
        public string NewRecId { get; set; }
        public string Details { get; set; }

        public string ServiceCode { get; set; }

        public string TestCode { get; set; }

        /// <summary>
        /// ServiceType is nullable, so null means no type was given, while the other numeric fields
        /// default to zero.
        /// </summary>
        public decimal? ServiceType { get; set; }

        public bool StockCheckOverride { get; set; }

        public bool IsOnSiteServiceRepair { get; set; }

        /// <summary>
        /// OnSiteContNo starts as an empty string rather than null, so it can be read without a
        /// null check even if it is never set.
        /// </summary>
        public string OnSiteContNo { get; set; } = string.Empty;
    }
}

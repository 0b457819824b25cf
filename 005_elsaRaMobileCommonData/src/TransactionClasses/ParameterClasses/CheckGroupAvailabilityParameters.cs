/*
 * Settable inputs for a GrpCode over the StartDate to EndDate range, with quantity, depot and
 * user. Type uses StockItemEnums.ItemType, and unset dates read DateTime.MinValue.
 */
using elsaRa.Mobile.CommonData.Enums;
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CheckGroupAvailabilityParameters
    {
        public string GrpCode { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal Quantity { get; set; }
        public string RecId { get; set; }
        public string Depot { get; set; }
        public StockItemEnums.ItemType Type { get; set; }
        public string Username { get; set; }
    }
}

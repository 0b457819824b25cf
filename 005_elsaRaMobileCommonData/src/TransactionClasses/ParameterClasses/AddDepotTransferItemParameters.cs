/*
 * A plain property bag for one item added under a TransNo and Depot. Nothing here validates the
 * values, so each caller must fill every field it relies on.
 */
using System;
using Newtonsoft.Json;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class AddDepotTransferItemParameters
    {
        public string TransNo { get; set; }
        public string Depot { get; set; }
        public string ItemNo { get; set; }
        public string NewRecId { get; set; }
        public decimal Quantity { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// If StartDate is never set, it stays at DateTime.MinValue.
        /// </summary>
        public DateTime StartDate { get; set; }
        public string RecID { get; set; }
        public int stkOverride { get; set; }
        public int dtiStatus { get; set; }
        public string ServicesOverridden { get; set; }
    }
}

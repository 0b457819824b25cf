/*
 * Same shape as the add-item parameters plus a GroupRecId, held as settable properties with no
 * checks; unset strings stay null.
 */
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class AllocateDepotTransferItemParameters
    {
        public string TransNo { get; set; }
        public string Depot { get; set; }
        public string GroupRecId { get; set; }
        public string ItemNo { get; set; }
        public string NewRecId { get; set; }
        public decimal Quantity { get; set; }
        public string Username { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// stkOverride and dtiStatus are ints, so an unset value reads as 0.
        /// </summary>
        public int stkOverride { get; set; }
        public int dtiStatus { get; set; }
        public string ServicesOverridden { get; set; }
    }
}

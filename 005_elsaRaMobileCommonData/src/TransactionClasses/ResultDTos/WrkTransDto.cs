/*
 * One row keyed by JobNo and RecId. Qty, Status, Type and ToFollows are nullable decimals, so null
 * differs from 0, while Recharge is a plain bool.
 */
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class WrkTransDto
    {
        public string Depot { get; set; }
        public string ItemEmpNo { get; set; }
        public string JobNo { get; set; }
        public decimal? Qty { get; set; }
        public string SDesc { get; set; }
        public decimal? Status { get; set; }
        public decimal? Type { get; set; }
        public string RecId { get; set; }
        public decimal? ToFollows { get; set; }
        public bool Recharge { get; set; }
    }
}

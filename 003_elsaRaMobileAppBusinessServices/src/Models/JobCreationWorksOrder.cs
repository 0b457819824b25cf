/*
 * WorksOrder plus an office type, a linked contract number, a contract item record id, an int
 * period type and a from-template flag.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class JobCreationWorksOrder : WorksOrder
    {
        public decimal OfficeType { get; set; }
        public string LinkContractNumber { get; set; }
        public string ContItemRecId { get; set; }
        public int PeriodType { get; set; }
        public bool FromTemplate { get; set; }
    }
}

/*
 * Describes one template by JobNo, with nullable decimal PerType and JobType, an optional
 * TemplateServicePeriod and its parts.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class WorkshopJobTemplateSearchResult
    {
        public string JobNo { get; set; }
        public string JobDesc { get; set; }
        public string TestCode { get; set; }
        public string Acct { get; set; }
        public string TheirRef { get; set; }
        public decimal? PerType { get; set; }
        public decimal? JobType { get; set; }
        public ServicePeriodDetails TemplateServicePeriod { get; set; }

        /// <summary>
        /// TemplateParts starts as an empty list, so a template without parts still gives an empty
        /// list.
        /// </summary>
        public List<WrkTransDto> TemplateParts { get; set; } = new List<WrkTransDto>();
    }
}

/*
 * SQLite row for a workshop template: code, default flag, description, account and reference,
 * nullable period and job types, and a test code.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.Common;
using Newtonsoft.Json.Linq;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class WorkshopTemplate : ModelBase
  {
    /// <summary>
    /// TemplateCode, Description and TestCode start as empty strings, while TheirRef and Acct start
    /// null.
    /// </summary>
    [Collation("nocase")] public string TemplateCode { get; set; } = string.Empty;

    public bool Default { get; set; }

    [Collation("nocase")] public string Description { get; set; } = string.Empty;

    [Collation("nocase")] public string TheirRef { get; set; }

    [Collation("nocase")] public string Acct { get; set; }

    public decimal? PerType { get; set; }

    public decimal? JobType { get; set; }

    [Collation("nocase")] public string TestCode { get; set; } = string.Empty;

    /// <summary>
    /// Ignore keeps this and TemplateParts out of the table; a new instance has this null and
    /// TemplateParts an empty list.
    /// </summary>
    [Ignore] public ServicePeriodDetails TemplateServicePeriod { get; set; }

    [Ignore] public List<WrkTransDto> TemplateParts { get; set; } = new List<WrkTransDto>();
    
  }
}

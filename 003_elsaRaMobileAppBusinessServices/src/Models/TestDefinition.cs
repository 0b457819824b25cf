using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class TestDefinition : ModelBase
  {
    [Collation("nocase")]
    public string Code { get; set; }
    [Collation("nocase")]
    public string Title { get; set; }
    [Collation("nocase")]
    public string Memo { get; set; }
    public int PeriodType { get; set; }
    public bool MandatoryInspection { get; set; }
    [Collation("nocase")]
    public string PeriodName { get; set; }
    /// <summary>
    /// Not stored, so Lines is null after a load until it is filled separately.
    /// </summary>
    [Ignore]
    public List<TestDefinitionLine> Lines { get; set; }
    public bool ExtendedPrintTag { get; set; }
    public bool MobileDel { get; set; }
    public bool MobileColl { get; set; }
    public double ReportLayout { get; set; }
    public int RequiresApproval { get; set; }
    public int CustomOverallResultOptionIndex { get; set; }
    /// <summary>
    /// Not stored; its saved form is CustomSerializedOverallResultOptions, which must be rewritten
    /// whenever this list changes.
    /// </summary>
    [Ignore]
    public List<OverallCustomResult> CustomOverallResultOptions { get; set; } = new List<OverallCustomResult>(); // List of available options the user can select (Multi-Select Mode ONLY)
    public string CustomSerializedOverallResultOptions { get; set; } = String.Empty; // Serialized List of available options the user can select (Multi-Select Mode ONLY - Dropdown). Serialized to a string, so we can save it in the database
  }
}

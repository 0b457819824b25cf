/*
 * Holds a flat test save request. The results travel as one string, ResultsArray, alongside item,
 * test, job, contract and tester details and a timestamp.
 */
using System;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveTestParameters
{
    public string ResultsArray { get; set; }
    public int OverallResult { get; set; }
    public string ItemNo { get; set; }
    public string TestCode { get; set; }
    public string Memo { get; set; }
    public int PeriodType { get; set; }
    public string ItemDesc { get; set; }
    public string TestTitle { get; set; }
    public string Depot { get; set; }
    public string JobNo { get; set; }
    public string Recid { get; set; }
    public string DownloadNotes { get; set; }
    public string NewRecid { get; set; }
    public string Tester { get; set; }
    public DateTime Timestamp { get; set; }
    /// <summary>
    /// An int here, whereas SaveTestResultsParameters keeps MultipleTests as a bool.
    /// </summary>
    public int MultipleTests { get; set; }
    public string SerialNumber { get; set; }
    public string PODNo { get; set; }
    public string ContNo { get; set; }
    public int JobItemTestOverallResult { get; set; }
    /// <summary>
    /// Nullable int, so an unset approval value is null rather than zero.
    /// </summary>
    public int? RequiresApproval { get; set; }
    public string UserIdTester { get; set; }
}

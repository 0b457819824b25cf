/*
 * Holds one test result save with tester, item, test, job and depot details; the result lines
 * travel as text in ResultsJSON.
 */
using System;
using Newtonsoft.Json;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveTestResultsParameters
{
    public string Tester { get; set; }
    public int Overall { get; set; }
    public string ItemNo { get; set; }
    public DateTime TimeStamp { get; set; }
    public string TestCode { get; set; }
    public string Memo { get; set; }
    public int PerType { get; set; }
    public string ItemDesc { get; set; }
    public string TestTitle { get; set; }
    public string Depot { get; set; }
    public string JobNo { get; set; }
    public string HhRecId { get; set; }
    public int ServiceType { get; set; }
    public string MobileRecId { get; set; }
    public bool MultipleTests { get; set; }
    /// <summary>
    /// Starts as an empty string, so it is null only if a caller assigns null.
    /// </summary>
    public string ResultsJSON { get; set; } = string.Empty;
}

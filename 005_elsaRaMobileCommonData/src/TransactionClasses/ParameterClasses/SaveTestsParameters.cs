/*
 * Holds a test save request in two parts. The first has test values with typed TestResultLineDTO
 * result lines; the second has service level values with due dates, colours, service code, meter
 * and transaction date.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveTestsParameters
{
    // Test Properties
    public string Tester { get; set; }
    public int OverallResult { get; set; }
    public string AssetNo { get; set; }
    public DateTime Timestamp { get; set; }
    public string TestCode { get; set; }
    /// <summary>
    /// Has no initialiser, so it is null until assigned.
    /// </summary>
    public List<TestResultLineDTO> Results { get; set; }
    public string Memo { get; set; }
    public int TestPerType { get; set; }
    public string ItemDesc { get; set; }
    public string TestTitle { get; set; }
    public string Depot { get; set; }
    public string JobNo { get; set; }
    public string HistoryRecid { get; set; }
    public string DownloadNotes { get; set; }
    public string MobileRecId { get; set; }
    /// <summary>
    /// Stored as an int, whereas SaveTestResultsParameters keeps MultipleTests as a bool.
    /// </summary>
    public int MultipleTests { get; set; }

    // Service level properties
    public DateTime CurrentDueDate { get; set; }
    /// <summary>
    /// The colours are nullable decimals, while the due dates beside them are plain DateTime values
    /// that default to DateTime.MinValue.
    /// </summary>
    public decimal? CurrentColour { get; set; }
    public DateTime LastDueDate { get; set; }
    public decimal? LastColour { get; set; }
    public string ServiceCode { get; set; }
    public int ServicePeriodType { get; set; }
    public string ItemNo { get; set; }
    public string Username { get; set; }
    public DateTime TranDate { get; set; }
    public decimal Meter { get; set; }
    // Service level properties - end

    public int RequiresApproval { get; set; }
}

/*
 * Holds one save request in three groups of values, split by comments into fitter complete,
 * extended test and service properties, with flags such as FromJob, FromService and
 * FromFinalInspection. Results holds the extended test lines and has no initialiser, so it is null
 * until set.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveExtendedTestParameters
{
    // Fitter Complete specific properties
    public string JobHdrRecid { get; set; }
    public string ItemDesc { get; set; }
    public string ItemNo { get; set; }
    public string JobItemRecid { get; set; }
    public string Username { get; set; }
    /// <summary>
    /// Raw signature bytes; null unless assigned.
    /// </summary>
    public byte[] Signature { get; set; }

    // Extended Test specific Properties
    public string TestCode { get; set; }
    public int OverAllResult { get; set; }
    public DateTime Date { get; set; }
    public string Tester { get; set; }
    public string Title { get; set; }
    public string LinkRecid { get; set; }
    public string Memo { get; set; }
    /// <summary>
    /// Nullable, so an unset quantity is distinguishable from a zero quantity.
    /// </summary>
    public decimal? Qty { get; set; }
    public string StockMemo { get; set; }
    public string MobileRecid { get; set; }
    public string NewTestResRecid { get; set; }
    public List<ExtendedTestResultLine> Results { get; set; }
    public string Depot { get; set; }
    public bool FromFinalInspection { get; set; }
    public string JobItemTestRecId { get; set; }
    public bool RemoveIncompleteTestsData { get; set; }
    public bool FromJob { get; set; }
    public string LangId { get; set; }
    public bool CreateJobItemPerTestLine { get; set; }

    // Service specific properties...
    public bool FromService { get; set; }
    /// <summary>
    /// Non-nullable, so an unset date is DateTime.MinValue; it sits beside the
    /// UpdateLastServiceDate flag.
    /// </summary>
    public DateTime LastServiceDate { get; set; }
    public bool UpdateLastServiceDate { get; set; }
    public decimal NewMeter { get; set; }
    public string ServiceDetails { get; set; }
    public string ServiceTestDepot { get; set; }
    public int OnSite { get; set; }
    public string WSJShortDesc { get; set; }
    public string InternalNotes { get; set; }
    public bool AllowMultipleTestsBookout { get; set; }
    /// <summary>
    /// A nullable decimal here, unlike the int RequiresApproval in the other test save parameters.
    /// </summary>
    public decimal? RequiresApproval { get; set; }
    public string UserIdTester { get; set; }
    public bool ExecuteTransaction { get; set; }
}

using System;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

/// <summary>
/// Data for creating a job, including delivery address, contact and item details.
/// </summary>
public class JobCreationParameters
{
    public string RecId { get; set; }
    /// <summary>
    /// Type is a decimal here, while PeriodType is an int.
    /// </summary>
    public decimal Type { get; set; }
    public string Desc { get; set; }
    public string Depot { get; set; }
    public string TestCode { get; set; }
    /// <summary>
    /// Nullable, so a job can be created without a date.
    /// </summary>
    public DateTime? Date { get; set; }
    public string HumanResourceCode { get; set; }
    public int PeriodType { get; set; }
    public string TheirRef { get; set; }
    public string Acct { get; set; }
    public string AcctName { get; set; }
    public string DelName { get; set; }
    public string DelAddr1 { get; set; }
    public string DelAddr2 { get; set; }
    public string DelAddr3 { get; set; }
    public string DelAddr4 { get; set; }
    public string DelPcode { get; set; }
    public string DelEmail { get; set; }
    public string ContactName { get; set; }
    public string ContactTelephone { get; set; }
    public string ItemNo { get; set; }
    public string Serno { get; set; }
    public string Itemdesc { get; set; }
    public string Linkcontno { get; set; }
    public string Cirecid { get; set; }
    /// <summary>
    /// Meter and Quantity are nullable, so "not supplied" can be told apart from zero.
    /// </summary>
    public decimal? Meter { get; set; }
    public decimal? Quantity { get; set; }

    /// <summary>
    ///     The user's' username is required so that the corporate can query the user's' characteristics as to whether the user
    ///     is allowed to edit the job scheduling of the current job number.
    /// </summary>
    public string UserName { get; set; }
}

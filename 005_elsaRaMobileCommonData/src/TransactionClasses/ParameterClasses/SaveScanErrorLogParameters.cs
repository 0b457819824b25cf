/*
 * Holds one scan error log entry: account, contract, item, logging user, memo, screen details and
 * the date logged.
 */
using System;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveScanErrorLogParameters
{
    public string Acct { get; set; }
    public string AcctName { get; set; }
    public string ContNo { get; set; }
    public DateTime DateLogged { get; set; }
    public string ItemDesc { get; set; }
    public string ItemNo { get; set; }
    public string LoggedBy { get; set; }
    public string LogMemo { get; set; }
    /// <summary>
    /// Quantity is a double here, not a decimal as in the stock parameters.
    /// </summary>
    public double Qty { get; set; }
    public Guid RecId { get; set; }
    public string ScreenMessage { get; set; }
    public string SourceScreen { get; set; }
    public int SourceValue { get; set; }
}

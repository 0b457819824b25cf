/*
 * Holds the item, date, user and depot for disassembling items, with a flag that overrides the
 * stock check.
 */
using System;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class DisassembleItemsParameters
{
    public string ItemNumber { get; set; }
    public DateTime DateOfDisassembly { get; set; }
    public string Username { get; set; }
    public string Depot { get; set; }
    public bool OverrideStockCheck { get; set; }
}

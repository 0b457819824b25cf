/*
 * Holds the result lines, tester, item and test code for saving one incomplete test, with an
 * AutoSave flag; Results starts null.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveIncompleteTestParameters
{
    public List<ExtendedTestResultLine> Results { get; set; }
    public string Tester { get; set; }
    public string ItemNo { get; set; }
    public string TestCode { get; set; }
    public bool AutoSave { get; set; }
}

/*
 * Holds the result lines, tester, item and test code for incomplete tests; unlike the single-test
 * variant, it has no AutoSave flag.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveIncompleteTestsParameters
{
    public List<ExtendedTestResultLine> Results { get; set; }
    public string Tester { get; set; }
    public string ItemNo { get; set; }
    public string TestCode { get; set; }
}

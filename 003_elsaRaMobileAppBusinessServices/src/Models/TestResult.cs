using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  /// <summary>
  /// Nocase collation makes lookups by these keys ignore case.
  /// </summary>
  public class TestResult : ModelBase
  {
    [Collation("nocase")]
    public string LinkRecId { get; set; }
    [Collation("nocase")]
    public string ItemNo { get; set; }
    [Collation("nocase")]
    public string TestCode { get; set; }
    [Collation("nocase")]
    public string JobWizardFormStateKey { get; set; } // For a test that is performed in the Job Wizard, we save the FormState key, so we can delete the FormState
    public bool Passed { get; set; }
    /// <summary>
    /// Independent of Passed; nothing here stops both from being true.
    /// </summary>
    public bool AwaitingApproval { get; set; }
  }
}

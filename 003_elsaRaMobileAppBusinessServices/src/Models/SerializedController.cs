using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using SQLite;


namespace elsaRa.Mobile.AppBusinessServices.Models
{
  /// <summary>
  /// This table is specifically for use by Controllers to keep track of saved pages' information.
  /// </summary>
  public class SerializedController : ModelBase
  {
    public string Tag { get; set; }
    
    /// <summary>
    /// Tag has no unique constraint here, so the same tag can be stored more than once.
    /// </summary>
    public string Data { get; set; } // Serialized JSON object from Controller ViewModel
  }
}

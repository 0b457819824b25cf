/*
 * SQLite row linking a stock item number and name to a test code; all three text columns compare
 * case-insensitively.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class StockItemActiveService : ModelBase
  {
    [Collation("nocase")] public string ItemNo { get; set; }

    [Collation("nocase")] public string Name { get; set; }
    
    [Collation("nocase")] public string TestCode { get; set; }
    
  }
}

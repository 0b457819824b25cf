/*
 * SQLite row for a sub group with case-insensitive code and name, an int image setting and a
 * one-byte customer equipment value.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class SubGroup : ModelBase
  {
    public SubGroup()
    {
    }

    [Collation("nocase")] public string Code { get; set; }

    [Collation("nocase")] public string Name { get; set; }

    public int MobileImages { get; set; }

    public byte CustomerEquipment { get; set; }
  }
}

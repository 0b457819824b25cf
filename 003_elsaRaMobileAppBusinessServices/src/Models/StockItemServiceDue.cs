using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class StockItemServiceDue : ModelBase
  {
    [Collation("nocase")] public string ItemNo { get; set; }

    [Collation("nocase")] public string Name { get; set; }

    public DateTime ServiceDue { get; set; }

    public DateTime WarningPeriodStarts { get; set; }
  }


  /// <summary>
  /// Records count as equal when ItemNo and Name match; ServiceDue and WarningPeriodStarts are
  /// ignored, so Distinct keeps only the first duplicate. The string comparison here is
  /// case-sensitive, unlike the nocase columns.
  /// </summary>
  public class StockItemServiceDueComparer : IEqualityComparer<StockItemServiceDue>
  {
    //https://stackoverflow.com/questions/9462929/how-to-compare-objects-by-multiple-properties

    public bool Equals(StockItemServiceDue x, StockItemServiceDue y)
    {
      //Check whether the compared objects reference the same data.
      if (ReferenceEquals(x, y)) return true;

      //Check whether any of the compared objects is null.
      if (x is null || y is null)
        return false;

      //Check whether the  object' properties are equal.
      return x.ItemNo == y.ItemNo && x.Name == y.Name;
    }

    /// <summary>
    /// Null hashes to 0, matching Equals. XOR gives the same hash when ItemNo and Name are swapped,
    /// and 0 when they are equal; this is allowed but causes collisions.
    /// </summary>
    public int GetHashCode(StockItemServiceDue obj)
    {
      if (obj is null)
        return 0;

      //Get hash code for the ItemNo field if it is not null.
      var hashItemNo = obj.ItemNo == null ? 0 : obj.ItemNo.GetHashCode();

      //Get hash code for the Name field if it is not null.
      var hashName = obj.Name == null ? 0 : obj.Name.GetHashCode();

      //Calculate the hash code for the item.
      return hashItemNo ^ hashName;
    }
  }
}

using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class TempPackageGroupItem
  {
    /// <summary>
    /// Pending must stay first: new items get the default value 0, which is Pending.
    /// </summary>
    public enum AllocationStatus
    {
      Pending,
      AllocationItem,
      SplitItem,
      ExtraItem,
      Error,
      // The same statuses under the names the package group helper uses: a split item is a
      // substituted one.
      Allocated = AllocationItem,
      Substituted = SplitItem,
      Extra = ExtraItem
    }

    /// <summary>
    /// Allocated starts false and Status starts Pending; the caller sets both.
    /// </summary>
    public TempPackageGroupItem(PackageGroupItem item)
    {
      ItemNo = item.ItemNo;
      ItemDesc = item.ItemDesc;
      Quantity = item.Quantity;
      Unique = item.Unique;
      GrpCode = item.GrpCode;
    }
  

    public string ItemNo { get; set; }
    public string ItemDesc { get; set; }
    public double Quantity { get; set; }
    public bool Unique { get; set; }
    public string GrpCode { get; set; }
    public bool Allocated { get; set; }
    public AllocationStatus Status { get; set; }
  }
}

/*
 * Working pair of a group code and remaining quantity, either copied from a ContractPrepListItem's
 * ItemNo and QuantityRemaining or given directly, without keeping a reference to the item.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class TempAllocationGroup
  {
    public TempAllocationGroup(ContractPrepListItem group)
    {
      GroupCode = group.ItemNo;
      QuantityRemaining = group.QuantityRemaining;
    }

    public TempAllocationGroup(string groupCode, double quantityRemaining)
    {
      GroupCode = groupCode;
      QuantityRemaining = quantityRemaining;
    }

    public string GroupCode { get; set; }
    public double QuantityRemaining { get; set; }
  }
}

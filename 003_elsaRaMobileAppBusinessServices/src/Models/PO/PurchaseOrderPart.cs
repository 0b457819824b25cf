/*
 * Plain data holder for one purchase order line, kept in PORequest.purchaseOrderParts.
 */
namespace elsaRa.Mobile.AppBusinessServices.Models.PO
{
  public class PurchaseOrderPart
  {
    public string itemID { get; set; }
    public string vendorID { get; set; }
    /// <summary>
    /// Fractional quantities fit, as qty is a double.
    /// </summary>
    public double qty { get; set; }
    public string workOrder { get; set; }
    public string itemno { get; set; }
    public string itemdesc { get; set; }
    public string RECID { get; set;}
    public string notes { get; set; }
    public decimal price { get; set; }
  }
}

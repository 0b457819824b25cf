/*
 * Plain data holder for a part asked for on a purchase order, kept in PORequest.requestedParts,
 * with OEM and aftermarket numbers, vendor, reason, price and quantity.
 */
namespace elsaRa.Mobile.AppBusinessServices.Models.PO
{
  public class RequestedParts
  {
    public string oemPartNumber { get; set; }
    public string AfterMarketPartNumber { get; set; }
    public string vendor { get; set; }
    public string reason { get; set; }
    public string description { get; set; }
    public decimal price { get; set; }
    public double quantity { get; set; }
    public string workOrder { get; set; }
    public string itemno { get; set; }
    public string itemdesc { get; set; }
    public string RECID { get; set; }
  }
}

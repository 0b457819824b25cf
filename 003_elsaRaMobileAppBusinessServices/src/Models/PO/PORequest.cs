/*
 * Plain data holder gathering a purchase order's user, branch, type, reason, two part lists and a
 * comment.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Models.PO
{
  public class PORequest
  {
    public string user { get; set; }
    public string branchCode { get; set; }
    public string purchaseOrderType { get; set; }
    public string reasonForPurchaseOrder { get; set; }
    public List<PurchaseOrderPart> purchaseOrderParts { get; set; }
    public List<RequestedParts> requestedParts { get; set; }
    public string comment { get; set; }
    /// <summary>
    /// Typed int, not bool, so values beyond 0 and 1 can be set.
    /// </summary>
    public int branchManagerIsAway { get; set; }
  }
}

/*
 * Lists the outcomes of automatic depot transfer allocation, including shortages that can be
 * overridden.
 */
namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation
{
    public enum AutoAllocationResult
    {
        Success,
        NoGroupForThisItem,
        InsufficientStock,
        InsufficientStockCanOverride,
        ServiceDue
    }
}

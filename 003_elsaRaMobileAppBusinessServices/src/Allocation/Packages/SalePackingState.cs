/*
 * Gives packing the same stored allocation state as sales, adding nothing of its own.
 */
using elsaRa.Mobile.AppBusinessServices.Allocation.Sales;

namespace elsaRa.Mobile.AppBusinessServices.Allocation.Packages
{
    public class SalePackingState : SaleAllocationState
    {
        public SalePackingState()
        {

        }
    }
}

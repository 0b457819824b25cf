/*
 * A concrete allocation controller that builds the active item from any selected stock-check
 * result.
 */
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition.Allocation
{
    public class ComposedItemAssemblyAllocationItemController : ComposedItemAssemblyAllocationBaseController
    {
        public ComposedItemAssemblyAllocationItemController(Interfaces.IAppServices session, string serializedGroup)
                        : base(session, serializedGroup)
        {
        }

        protected override bool SetActiveItem(TemporaryComposedItemStockCheckResultDTO item)
        {
            // Returns true after building the item, so the selection is always accepted.
            BuildActiveItem(item);

            return true;
        }
    }
}

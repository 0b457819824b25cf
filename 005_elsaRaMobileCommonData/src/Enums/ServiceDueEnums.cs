/*
 * Names the screens that start a service due check, the depot transfer direction, and the results
 * the check returns.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class ServiceDueEnums
    {
        public enum ScreenServiceDueFrom
        {
            Contract,
            SalesOrder,
            DepotTransfer,
            DepotTransferItemList,
            AllocateItemToGroup,
            SALEALLOCATION,
            HIREALLOCATION,
            Allocations,
            SalesAllocation,
            RentedHereAddedByBarcode,
            BookOut
        }

        public enum ServiceDueDepotTransferDirection
        {
            /// <summary>
            /// Nothing (0) and NONE (4) are separate values, not aliases, so a test for no
            /// direction has to handle both.
            /// </summary>
            Nothing,
            Outbound,
            Inbound,
            ToDepot,
            NONE
        }

        public enum ServiceDueResult
        {
            /// <summary>
            /// Only 0, 1 and 2 exist here. Every name after TakeIntoService is an alias of one of
            /// them, so Cancel equals CancelAllocation and Ok equals OKAllocation.
            /// </summary>
            CancelAllocation,
            OKAllocation,
            TakeIntoService,
            CheckedOutWithWarehouse = TakeIntoService,
            CancelCheckout = OKAllocation,
            SERVICENEEDED = TakeIntoService,
            OVERRIDDENANYWAY = OKAllocation,
            CreateWsJob = TakeIntoService,
            OverrideRequired = OKAllocation,
            ContinueBookInService = TakeIntoService,
            ContinueAllocate = OKAllocation,
            Cancel = CancelAllocation,
            Ok = OKAllocation
        }
    }
}

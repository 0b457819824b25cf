/*
 * Removal controller that adds nothing to the base class, so removals use the base per-line
 * transactions.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Deallocation
{
    public class RemoveItemController : AllocationItemRemovalControllerBase
    {
        public RemoveItemController(IAppServices session, string contNo) : base(session, contNo)
        {
        }
    }

}

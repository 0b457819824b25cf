/*
 * Builds the manual status choices for a job item's spinner from that item's current manual
 * status. An item already at PartReturned gets four options: PartReturned, ControlledDispose,
 * AmendCustomer and RepairLater. Any other status gets nine options, which end with those same
 * four in the same order. Each option stores the enum value cast to int as DatabaseId next to a
 * display string resource.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate
{
    public class JobItemManualStatusFactory : ISpinnerItemsFactory<WorksOrderItem.ManualStatusEnum>
    {
        public List<SpinnerItem> GetSpinnerItems(WorksOrderItem.ManualStatusEnum jobItemManualItemStatus)
        {
            if (jobItemManualItemStatus == WorksOrderItem.ManualStatusEnum.PartReturned)
            {
                // Limits a part-returned item to PartReturned and the three statuses that follow
                // it in the full list, so it cannot be set back to NotRepaired, Repaired,
                // Restocked, ReturnPlanned or AwaitingQualityControl.
                return new List<SpinnerItem>
                {
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.PartReturned, DisplayStringId = Resource.String.worksorderitemmanualstatus_PartReturned},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.ControlledDispose, DisplayStringId = Resource.String.worksorderitemmanualstatus_ControlledDisposal},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.AmendCustomer, DisplayStringId = Resource.String.worksorderitemmanualstatus_AmendCustomer},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.RepairLater, DisplayStringId = Resource.String.worksorderitemmanualstatus_RepairLater}
                };
            }
            else
            {
                // The full list, used for every status other than PartReturned, including any
                // value this factory has no label for.
                return new List<SpinnerItem>
                {
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.NotRepaired, DisplayStringId = Resource.String.worksorderitemmanualstatus_NotRepaired},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.Repaired, DisplayStringId = Resource.String.worksorderitemmanualstatus_Repaired},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.Restocked, DisplayStringId = Resource.String.worksorderitemmanualstatus_Restocked},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.ReturnPlanned, DisplayStringId = Resource.String.worksorderitemmanualstatus_ReturnReady},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.AwaitingQualityControl, DisplayStringId = Resource.String.worksorderitemmanualstatus_AwaitingQualityControl},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.PartReturned, DisplayStringId = Resource.String.worksorderitemmanualstatus_PartReturned},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.ControlledDispose, DisplayStringId = Resource.String.worksorderitemmanualstatus_ControlledDisposal},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.AmendCustomer, DisplayStringId = Resource.String.worksorderitemmanualstatus_AmendCustomer},
                    new SpinnerItem {DatabaseId = (int)WorksOrderItem.ManualStatusEnum.RepairLater, DisplayStringId = Resource.String.worksorderitemmanualstatus_RepairLater}
                };
            }
        }
    }
}

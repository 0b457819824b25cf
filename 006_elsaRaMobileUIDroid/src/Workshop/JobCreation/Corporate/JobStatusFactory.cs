/*
 * Returns the fixed list of ten job item statuses for a spinner, from NotRepaired through
 * Complete, with no input deciding the result. Each entry pairs a StatusEnum value cast to int
 * with a display string. NotRepaired and Complete use status strings, and the other eight use the
 * manual-status strings that JobItemManualStatusFactory also shows, so changing one of those
 * strings changes the labels in both spinners.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate
{
    public class JobStatusFactory : ISpinnerItemsFactory
    {
        public List<SpinnerItem> GetSpinnerItems()
        {
            // The order here is the order shown in the spinner, and Complete is offered only here,
            // not in the manual status list.
            return new List<SpinnerItem>
            {
                new SpinnerItem {DatabaseId = (int)WorksOrderItem.StatusEnum.NotRepaired, DisplayStringId = Resource.String.worksorderitemstatus_NotRepaired},
                new SpinnerItem {DatabaseId = (int)WorksOrderItem.StatusEnum.Repaired, DisplayStringId = Resource.String.worksorderitemmanualstatus_Repaired},
                new SpinnerItem {DatabaseId = (int)WorksOrderItem.StatusEnum.Restocked, DisplayStringId = Resource.String.worksorderitemmanualstatus_Restocked},
                new SpinnerItem {DatabaseId = (int)WorksOrderItem.StatusEnum.ReturnPlanned, DisplayStringId = Resource.String.worksorderitemmanualstatus_ReturnReady},
                new SpinnerItem {DatabaseId = (int)WorksOrderItem.StatusEnum.AwaitingQualityControl, DisplayStringId = Resource.String.worksorderitemmanualstatus_AwaitingQualityControl},
                new SpinnerItem {DatabaseId = (int)WorksOrderItem.StatusEnum.PartReturned, DisplayStringId = Resource.String.worksorderitemmanualstatus_PartReturned},
                new SpinnerItem {DatabaseId = (int)WorksOrderItem.StatusEnum.ControlledDispose, DisplayStringId = Resource.String.worksorderitemmanualstatus_ControlledDisposal},
                new SpinnerItem {DatabaseId = (int)WorksOrderItem.StatusEnum.AmendCustomer, DisplayStringId = Resource.String.worksorderitemmanualstatus_AmendCustomer},
                new SpinnerItem {DatabaseId = (int)WorksOrderItem.StatusEnum.RepairLater, DisplayStringId = Resource.String.worksorderitemmanualstatus_RepairLater},
                new SpinnerItem {DatabaseId = (int)WorksOrderItem.StatusEnum.Complete, DisplayStringId = Resource.String.worksorderitemstatus_Complete}
            };
        }
    }
}

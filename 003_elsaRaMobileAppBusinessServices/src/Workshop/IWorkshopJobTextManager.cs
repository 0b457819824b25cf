/*
 * Declares display names taken from a job, a job item or an allocation. It also declares fixed
 * texts for routine maintenance, customer damage and an unknown estimate value.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Workshop;

public interface IWorkshopJobTextManager
{
    string GetJobTypeName(WorksOrder job);
    string GetWorksOrderTypeName(WorksOrderItem job);
    string GetStateItemDetails(WorksOrderItem jobItem);
    string GetWorksOrderAllocationStatusName(WorksOrderAllocation allocation);
    string GetWorksOrderItemManualStatusName(WorksOrderItem jobItem);

    string RoutineMaintenance();
    string CustomerDamage();

    string UnknownValueEstimate();
}

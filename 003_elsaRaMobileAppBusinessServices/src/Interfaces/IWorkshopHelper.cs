/*
 * Declares a job lookup by number with an offline flag and a journey flag.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IWorkshopHelper
{
    WorksOrder GetJob(string number, bool useOfflineData, bool workshopJobJourney);
}

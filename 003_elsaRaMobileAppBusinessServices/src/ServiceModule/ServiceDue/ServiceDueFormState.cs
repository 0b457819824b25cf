/*
 * Saved state row for the service-due screen, stored through SQLite. ServiceDueItems is marked
 * Ignore, so it is not a column; ServiceDueController saves and loads those items in their own
 * table. The constructor sets an empty list, so a new instance never starts with a null
 * ServiceDueItems.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceDue
{
    public class ServiceDueFormState : ModelBase
    {
        public enum StateEnum
        {
            Initial
        }
        public ServiceDueFormState()
        {
            ServiceDueItems = new List<ServiceDueSearchResult>();
        }

        public StateEnum State { get; set; }

        public string ItemNo { get; set; }

        public string ItemDesc { get; set; }

        public CommonData.Enums.ServiceDueEnums.ServiceDueResult ReturnedAction { get; set; }

        [Ignore]
        public List<ServiceDueSearchResult> ServiceDueItems { get; set; }

        public CommonData.Enums.ServiceDueEnums.ScreenServiceDueFrom ScreenFrom { get; set; }

        public string DepotTransferItemJSON { get; set; }


    }
}

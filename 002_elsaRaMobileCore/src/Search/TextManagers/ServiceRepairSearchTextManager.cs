/*
 * Supplies localized labels for service and repair searches, including depot, quantity, test and
 * on-site states. Each method returns the like-named entry from the shared Strings resources with
 * no formatting.
 */
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Search.TextManagers
{
    public class ServiceRepairSearchTextManager : IServiceRepairSearchTextManager
    {   
        public string Depot()
        {
            return Strings.Depot;
        }

        public string InRepair()
        {
            return Strings.InRepair;
        }

        public string InService()
        {
            return Strings.InService;
        }

        public string Quantity()
        {
            return Strings.Quantity;
        }

        public string Test()
        {
            return Strings.Test;
        }      

        /// <summary>
        /// The on-site variants are separate resource entries from InRepair and InService.
        /// </summary>
        public string InOnSiteRepair()
        {
            return Strings.InOnSiteRepair;
        }

        public string InOnSiteService()
        {
            return Strings.InOnSiteService;
        }
    }
}

/*
 * Carries the data for a service-due warning. It holds the message text, a post-back object, the
 * service-due search results, the item number and description, the screen the warning came from
 * and, optionally, a depot transfer stock item. MessageString can be set only by the constructor.
 * DepotTransferItem stays null unless the caller passes item.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class AllocationItemServiceDueWarningEventArgs
    {
        public AllocationItemServiceDueWarningEventArgs(string messageString, IControllerPostBack postBack, List<ServiceDueSearchResult> results, string itemNo, string itemDesc, 
            ServiceDueEnums.ScreenServiceDueFrom screenFrom, StockItemSearchResult item = null)
        {
            MessageString = messageString;
            this.postBack = postBack;
            Results = results;
            ItemNo = itemNo;
            ItemDesc = itemDesc;
            ScreenFrom = screenFrom;
            DepotTransferItem = item;
        }

        public string MessageString { get; private set; }
        public IControllerPostBack postBack { get; set; }
        public List<ServiceDueSearchResult> Results { get; set; }
        public string ItemNo { get; set; }
        public string ItemDesc { get; set; }
        public ServiceDueEnums.ScreenServiceDueFrom ScreenFrom { get; set; }
        public StockItemSearchResult DepotTransferItem { get; set; }
    }
}

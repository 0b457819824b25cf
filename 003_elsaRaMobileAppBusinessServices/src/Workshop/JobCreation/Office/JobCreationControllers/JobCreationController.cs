/*
 * Sets up job creation for one stock item passed in as JSON, forwarding the session, address
 * service and selection callbacks to the base controller. The constructor rejects blank JSON and
 * JSON that deserializes to null, then copies the item's default customer and service emails. The
 * visibility manager is chosen from the item's type, so customer-owned items and own stock get
 * different managers.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.JobCreationControllers
{
    public class JobCreationController:JobCreationControllerBase
    {
        public JobCreationController(IAppServices session,string itemJSON,ILocationAddressService addressService,
            Action<string> accountSearchTrigger,Action<string> contractSelectionTrigger,Action<string> jobCompletionTrigger,
            Action<string> testSelectionTrigger,Action<string> templateSelectionTrigger):
            base(session,  addressService,
           accountSearchTrigger, contractSelectionTrigger, jobCompletionTrigger,
           testSelectionTrigger, templateSelectionTrigger)
        {

            if (string.IsNullOrWhiteSpace(itemJSON))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", "itemJSON");
            }

            stockItem = JsonConvert.DeserializeObject<WorkshopJobCreationStockItemSearchResult>(itemJSON);

            if (stockItem == null)
            {
                // For example, the JSON text "null" passes the blank check but deserializes to
                // null.
                throw new Exception("Failed to initialise stock item from JSON");
            }

            CustomerDefaultEmail = stockItem.CustomerDefaultEmail;
            ServiceDefaultEmail = stockItem.ServiceDefaultEmail;
        }
        /// <summary>
        /// Customer-owned items get CustomerStockVisibilityManager, and every other item type gets
        /// OwnStockVisibilityManager.
        /// </summary>
        protected override VisibilityManagerBase GetVisibilityManager()
        {
            if (stockItem.Type== CommonData.Enums.StockItemEnums.ItemType.CustomerOwned)
            {
                return new CustomerStockVisibilityManager(this);
            }

            return new OwnStockVisibilityManager(this);
        }
    }
}

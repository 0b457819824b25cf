/*
 * Shared setup for the location update controllers. It parses the serialised stock item, fills in
 * the item label and current location, and leaves SaveLocation to each subclass.
 */
using System;
using static elsaRa.Mobile.AppBusinessServices.Enums.Locations;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update
{
    public abstract class UpdateLocationControllerBase : UpdateLocationBindingProperties
    {
        public IAppServices Session { get; set; }

        protected IAppServices session;
        protected string itemNo;

        public abstract SaveResult SaveLocation();

        protected UpdateLocationControllerBase(string stockItem, IAppServices session)
        {
            // The checks run in order: blank JSON, then a null session, then a parsed item without
            // an item number. Each failure throws NullReferenceException.
            if (string.IsNullOrWhiteSpace(stockItem))
            {
                throw new NullReferenceException(nameof(stockItem));
            }

            this.session = session ?? throw new NullReferenceException(nameof(session));

            LocationStockItemSearchResult item = JsonConvert.DeserializeObject<LocationStockItemSearchResult>(stockItem);

            if (item.ItemNo == null)
            {
                throw new NullReferenceException(nameof(item.ItemNo));
            }
            
            // For example, item A100 with description Drill is shown as A100 - Drill.
            ItemDetails = item.ItemNo + " - " + item.Description;
            itemNo = item.ItemNo;
            CurrentLocation = item.Location;
        }
    }    
}

/*
 * Holds the state of the stock information form. This is the selected item plus its current
 * orders, services, works-order history and test results. State reports Search until Item is set
 * and ItemLoaded after that.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.Helpers;
using Newtonsoft.Json;

namespace elsaRa.Mobile.Core.Enquiry
{
    public class StockInfoFormState : ModelBase
    {
        /// <summary>
        /// All four lists are created up front, so views can bind to and fill them before any item
        /// is loaded.
        /// </summary>
        public StockInfoFormState()
        {
            this.CurrentOrders = new List<StockItemOrder>();
            this.Services = new List<ItemService>();
            this.WOPHistory = new List<WorksOrderHistoryItem>();
            this.TestResults = new List<TestHistoryItem>();
        }

        public StockItem Item { get; set; }

        public enum FormStateEnum
        {
            Search,
            ItemLoaded,
        }

        public FormStateEnum State
        {
            get
            {
                if (this.Item == null)
                {
                    return FormStateEnum.Search;
                }
                else
                {
                    return FormStateEnum.ItemLoaded;
                }
            }
        }

        /// <summary>
        /// The history lists are marked SQLite.Ignore, so they are left out of the table mapping
        /// for this model.
        /// </summary>
        [SQLite.Ignore]
        public List<StockItemOrder> CurrentOrders { get; set; }

        [SQLite.Ignore]
        public List<ItemService> Services { get; set; }

        [SQLite.Ignore]
        public List<WorksOrderHistoryItem> WOPHistory { get; set; }

        [SQLite.Ignore]
        public List<TestHistoryItem> TestResults { get; set; }
    }
}

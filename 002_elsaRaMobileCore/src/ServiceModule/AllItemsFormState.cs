using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;
using SQLite;
using Util = elsaRa.Mobile.CommonData.Utilities;

namespace elsaRa.Mobile.Core.ServiceModule
{
    /// <summary>
    /// Saved list screen state; only State and Filter are columns, and Items is stored apart by
    /// AllItemsController.
    /// </summary>
    public class AllItemsFormState : ModelBase
    {
        public AllItemsFormState()
        {
            Items = new List<ServiceSearchResult>();
        }

        public enum StateEnum
        {
            Initial,
            ItemsLoaded
        }

        public enum FilterEnum
        {
            /// <summary>
            /// Both is the default (0) and applies no type filter.
            /// </summary>
            Both,
            InService,
            InRepair,
            RequiresTest
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        public StateEnum State { get; set; }

        /// <summary>
        /// Gets or sets the current filter setting.
        /// </summary>
        public FilterEnum Filter { get; set; }

        /// <summary>
        /// Gets or sets the items returned by the search.
        /// </summary>
        [Ignore]
        public List<ServiceSearchResult> Items { get; set; } 
    }
}

using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using SQLite;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.AddItem
{
    /// <summary>
    /// Screen state for adding items; the SQLite attributes show it is saved to the local database
    /// between screen restores.
    /// </summary>
    public class AddItemState
    {
        public enum FormState
        {
            /// <summary>
            /// Initial UI state when searching for item
            /// </summary>
            Search,

            /// <summary>
            /// Item was loaded but the parent-accessory was not opened anymore (by pressing back button)
            /// </summary>
            ParentItemLoaded,

            /// <summary>
            /// Item that's currently viewed was loaded, can be either item or accessory
            /// </summary>
            ItemLoaded,

            /// <summary>
            /// A parent container was chosen for the item being added
            /// </summary>
            HaveParentContainer
        }

        /// <summary>
        /// Current state of the screen (if no item loaded, parentItem loaded etc...)
        /// </summary>
        public FormState State { get; set; }

        /// <summary>
        /// Index of spinner for item type, accessory or item
        /// </summary>
        public int TypeSpinnerIndex { get; set; }

        /// <summary>
        /// Indicator of adding Accessory
        /// </summary>
        public bool AddingAsAccessory { get; set; }

        /// <summary>
        /// Loaded ItemNo
        /// </summary>
        public string ItemNo { get; set; }

        /// <summary>
        /// Container loaded with stock item
        /// </summary>
        public string ContNo { get; set; }

        /// <summary>
        /// PODNo
        /// </summary>
        public string PODNo { get; set; }

        /// <summary>
        /// Indicator Collection flag
        /// </summary>
        public bool Collection { get; set; }

        /// <summary>
        /// Loaded Item Description
        /// </summary>
        public string ItemDescription { get; set; }

        /// <summary>
        /// Parent of loaded item
        /// </summary>
        public string ParentContItemRecId { get; set; }

        /// <summary>
        /// ItemNo of loaded parent item
        /// </summary>
        public string ParentItemNo { get; set; } = string.Empty;

        /// <summary>
        /// loaded item depot
        /// </summary>
        public string ItemDepot { get; set; }

        /// <summary>
        /// Quantity
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// List that keeps track of added items to show them in expandable list
        /// </summary>
        [Ignore]
        public List<RouteItemModel> AddedItems { get; set; } = new List<RouteItemModel>();

        /// <summary>
        /// ItemUnique
        /// </summary>
        public bool ItemUnique { get; set; }

        /// <summary>
        /// Supplier recalls details
        /// </summary>
        public string SupplierRecallsDetailsJson { get; set; }

        /// <summary>
        /// Only the business services assembly sets this; screens may only read it.
        /// </summary>
        public bool IsQuote 
        { 
            get; 
            internal set;
        }

        [Collation("nocase")]
        public bool Metered { get; set; }        

        [Collation("nocase")]
        public int Meter { get; set; }        

        [Collation("nocase")]
        public int NewMeter { get; set; }

        /// <summary>
        /// Kept only in memory; service due results have to be loaded again after the state is
        /// restored.
        /// </summary>
        [Ignore]
        public List<ServiceDueSearchResult> ServiceDueItems { get; set; }

        /// <summary>
        /// Item details kept with the state so recall actions can add the item or its group without
        /// another lookup.
        /// </summary>
        public class SupplierRecallDetails
        {
            public string ItemNo { get; set; }
            public bool IsSaleItem { get; set; }
            public string GrpCode { get; set; }
            public string Description { get; set; }
            public string Depot { get; set; }
            public List<SupplierRecallDTO> SupplierRecalls { get; set; }
            /// <summary>
            /// The internal setter still lets the controller in this assembly fill it when building
            /// recall details.
            /// </summary>
            public string SubGroupDescription { get; internal set; }
        }
    }
}

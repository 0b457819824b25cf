namespace elsaRa.Mobile.Core.Stock
{
    using elsaRa.Mobile.AppBusinessServices.Models;
    using elsaRa.Mobile.CommonData.Models;
    using SQLite;

    /// <summary>
    /// Form state for package groups option.
    /// </summary>
    public class PackageGroupsFormState : ModelBase
    {
        #region Enums
        /// <summary>
        /// Forms state enum.
        /// </summary>
        public enum StateEnum
        {
            /// <summary>
            /// New group.  This lets the user create a new group.
            /// </summary>
            NewGroup,
            
            /// <summary>
            /// Search for group.  This lets the user search for the group.
            /// </summary>
            SearchForGroup,

            /// <summary>
            /// Search for item.  The user can now search for an item.
            /// </summary>
            SearchForItem,

            /// <summary>
            /// Edit Item.  An item has been found, allow the user to search for more.
            /// </summary>
            EditItem
        }

        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageGroupsFormState"/> class.
        /// </summary>
        public PackageGroupsFormState()
        {
            // The text columns used with IsNullOrEmpty or as search text start as empty strings.
            // NewGroup, ItemSearchText, Quantity and ItemNo start as null.
            this.GroupSearchText = string.Empty;
            this.GroupCode = string.Empty;
            this.Location = string.Empty;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the controller mode.  Use constants defined in controller.
        /// </summary>
        public int Mode { get; set; }

        /// <summary>
        /// Gets or sets the group search string.
        /// </summary>
        [Collation("nocase")]
        public string GroupSearchText { get; set; }

        /// <summary>
        /// Gets or sets the group code/
        /// </summary>
        [Collation("nocase")]
        public string GroupCode { get; set; }
        
        /// <summary>
        /// Gets or sets the new group.
        /// </summary>
        [Collation("nocase")]
        public string NewGroup { get; set; }

        /// <summary>
        /// Gets or sets the item search string.
        /// </summary>
        [Collation("nocase")]
        public string ItemSearchText { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        [Collation("nocase")]
        public string Quantity { get; set; }

        /// <summary>
        /// Gets or sets the item number.
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the group is permanent.
        /// </summary>
        public bool Permanent { get; set; }

        /// <summary>
        /// Gets or sets the location of the group.
        /// </summary>
        [Collation("nocase")]
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the forms state.
        /// </summary>
        public StateEnum State { get; set; }
        #endregion

        #region Ignored Properties
        /// <summary>
        /// Gets or sets the package group populated by the search.
        /// </summary>
        [Ignore]
        public PackageGroup Group { get; set; }

        /// <summary>
        /// Gets or sets the item.
        /// </summary>
        [Ignore]
        public StockItem Item { get; set; }
        #endregion
    }
}

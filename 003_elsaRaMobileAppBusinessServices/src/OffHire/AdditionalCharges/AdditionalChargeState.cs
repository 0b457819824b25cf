using SQLite;
namespace elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges
{
    /// <summary>
    /// Holds the item being added until it is confirmed; ClearAddedItem resets it to defaults apart
    /// from ContNo.
    /// </summary>
    public class AdditionalChargeState
    {
        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public FormState State { get; set; }

        /// <summary>
        /// Gets or sets the stock id.
        /// </summary>
        /// <value>The stock id.</value>
        public string ItemNo { get; set; }

        /// <summary>
        /// Gets or sets the cont no.
        /// </summary>
        /// <value>The cont no.</value>
        public string ContNo { get; set; }

        //Cached state ------------------------
        public string ItemDescription { get; set; }

        /// <summary>
        /// The fields below are filled from the stock item by UpdateStateProperties and copied into
        /// the charge when it is added.
        /// </summary>
        public string ItemDepot { get; set; }

        public double Quantity { get; set; }

        public bool ItemUnique { get; set; }

        public string ItemGroup { get; set; }

        /// <summary>
        /// Where we are in the add additonals process
        /// </summary>
        public enum FormState
        {
            /// <summary>
            /// Search for items
            /// </summary>
            Search,

            /// <summary>
            /// Item found
            /// </summary>
            ItemLoaded,

            /// <summary>
            /// Screen still being set up
            /// </summary>
            Initiating
        }
    }
}

using Newtonsoft.Json;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Links one fuel item to a tank group; Qty is nullable while an item made onsite is still
    /// unconfirmed.
    /// </summary>
    public class StockFuelComponentItems : ModelBase
    {
        #region Properties

        /// <summary>
        /// The ItemNo of the Fuel Item
        /// </summary>
        public string FuelItemNo { get; set; }

        /// <summary>
        /// The GrpCode that the Fuel Item belongs to - this is the StockItem GrpCode of the Fuel Item
        /// </summary>
        public string FuelItemGrpCode { get; set; }

        /// <summary>
        /// The Description of the Fuel Item
        /// </summary>
        public string FuelItemDescription { get; set; }

        /// <summary>
        /// The GrpCode that is linked to this Fuel Item - this will be the same as the code of the tank in the  cont Item - if the tank has one instance that is good
        /// </summary>
        public string LinkedGroupCode { get; set; }

        /// <summary>
        /// Has this Fuel Item been confirmed onsite
        /// </summary>
        public bool Confirmed { get; set; }

        /// <summary>
        /// Is this item the default item for this tank (assuming there is more than one of them)
        /// </summary>
        public bool DefaultItem { get; set; }

        /// <summary>
        /// What was the Quantity of this Fuel Item that was in the Tank when last checked (this is NULL if the item has been created new onsite and hasn't been confirmed in Corp) 
        /// </summary>
        public decimal? Qty { get; set; }


        /// <summary>
        /// Separate from Confirmed, so an item can be confirmed onsite before it is confirmed
        /// centrally.
        /// </summary>
        public bool ConfirmedInCorp { get; set; }

        #endregion Properties

    }
}

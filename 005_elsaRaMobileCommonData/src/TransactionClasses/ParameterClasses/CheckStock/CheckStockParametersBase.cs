using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CheckStock
{
    /// <summary>
    /// Shared inputs for checking stock over a date range. The transfer flags are ints and are
    /// expected to be 0 or 1.
    /// </summary>
    public class CheckStockParametersBase
    {
        public string ItemNo { get; set; }
        public double Quantity { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string RecId { get; set; }
        public string Username { get; set; }
        public string Depot { get; set; }

        /// <summary>
        /// Flag to determine whether this is a transfer when the stock count is enquired from the website.
        /// If the stock is checked between depots for repair then set to 1 otherwise if it is for sale/hire to 0.
        /// </summary>
        public int FromDepotTransfer { get; set; }
        /// <summary>
        /// Flag to determine if this is a request to transfer between depots for servie/repair.
        /// </summary>
        public int DepotTransferAllowServRep { get; set; }
    }
}

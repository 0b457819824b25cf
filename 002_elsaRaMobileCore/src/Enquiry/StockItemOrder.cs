#region using

using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Common.Resources;

#endregion

namespace elsaRa.Mobile.Core.Enquiry
{
    /// <summary>
    /// The stock item order.
    /// </summary>
    public class StockItemOrder : ModelBase
    {
        #region Enums

        /// <summary>
        /// The order type.
        /// </summary>
        public enum OrderType
        {
            /// <summary>
            /// The contract.
            /// </summary>
            Contract, 

            /// <summary>
            /// The sales order.
            /// </summary>
            SalesOrder, 

            /// <summary>
            /// The works order.
            /// </summary>
            WorksOrder
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public OrderType Type { get; set; }

        /// <summary>
        /// Gets or sets the order no.
        /// </summary>
        [SQLite.Collation("nocase")]
        public string OrderNo { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        [SQLite.Collation("nocase")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the details.
        /// </summary>
        [SQLite.Collation("nocase")]
        public string Details { get; set; }

        /// <summary>
        /// Gets or sets the details 2.
        /// </summary>
        [SQLite.Collation("nocase")]
        public string Details2 { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the textual description of the type of order, ie contract.
        /// </summary>
        /// <returns>
        /// The string.
        /// </returns>
        public string GetTypeName()
        {
            // Maps the order type to its display label; a value outside the enum gives an empty
            // string, so no label is shown.
            switch (this.Type)
            {
                case OrderType.Contract:
                    return Strings.Contract;
                case OrderType.SalesOrder:
                    return Strings.Order;
                case OrderType.WorksOrder:
                    return Strings.WorkshopJob;
                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}

/*
 * One template line of a sub-group composition: the item and Quantity expected, and the
 * ComposingItems whose quantities TotalComposed sums.
 */
using elsaRa.Mobile.Common;
using elsaRa.Mobile.CommonData.Enums;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ComposedSubGroupCompositionItem
    {
        public string RecId { get; set; }

        public string GroupCode { get; set; }

        public string ItemNumber { get; set; }

        public decimal Quantity { get; set; }

        public SubGroupCompositionType Type { get; set; }

        /// <summary>
        /// Starts empty, which gives a TotalComposed of 0; a null list makes the Sum throw.
        /// </summary>
        public List<ComposingItem> ComposingItems { get; set; } = new List<ComposingItem>();

        public decimal TotalComposed
        {
            get
            {
                // Recomputed on every read and never stored, e.g. quantities 2 and 1.5 give 3.5;
                // it is not checked against Quantity.
                return ComposingItems.Sum(a => a.Quantity);
            }
        }
    }
}

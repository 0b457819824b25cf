/*
 * Holds one item on a fitter booking, linked to the booking by BookingRecId and carrying
 * JobItemRecId, item details and a completion flag. Faults is filled separately, is not stored,
 * and is read by the booking's GetPriorityText, which throws if it is null.
 */
using System.Collections.Generic;
using SQLite;

namespace elsaRa.Mobile.Core.Models
{
    public class FitterBookingItem : elsaRa.Mobile.CommonData.Models.ModelBase
    {
        public FitterBookingItem() { }

        [Collation("nocase")]
        public string BookingItemRecId { get; set; }

        [Collation("nocase")]
        public string BookingRecId { get; set; }

        [Collation("nocase")]
        public string JobItemRecId { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string ItemDesc { get; set; }

        [Collation("nocase")]
        public string ItemMemo { get; set; }

        public bool Complete { get; set; }

        [Ignore]
        public List<FitterBookingItemFault> Faults { get; set; }
    }
}

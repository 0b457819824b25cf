using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Models;
using SQLite;

namespace elsaRa.Mobile.Core.Stock.MeterReading
{
    /// <summary>
    /// Screen state for meter readings, stored through SQLite-net; History is not a column and is
    /// rebuilt by whoever loads the item.
    /// </summary>
    public class MeterReadingFormState : ModelBase
    {
        /// <summary>
        /// Caps RecentHistory; with 12 history rows only the 5 latest by ReadingDate are returned.
        /// </summary>
        private const int RecentHistoryCount = 5;

        public MeterReadingFormState()
        {
            // Starting the strings empty instead of null lets the form bind and compare them
            // before any item is loaded.
            ItemNo = string.Empty;
            ItemDesc = string.Empty;
            History = new List<MeterReadingHistory>();
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        public StateEnum State { get; set; }

        /// <summary>
        /// Gets or sets the item no.
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }

        /// <summary>
        /// Gets or sets the item desc.
        /// </summary>
        [Collation("nocase")]
        public string ItemDesc { get; set; }

        /// <summary>
        /// Gets or sets the last meter value taken.
        /// </summary>
        public double MeterOld { get; set; }

        /// <summary>
        /// Gets or sets the current meter value.
        /// </summary>
        public double MeterNew { get; set; }

        /// <summary>
        /// Gets or sets the meter at last service.
        /// </summary>
        public double MeterAtLastService { get; set; }

        /// <summary>
        /// Gets or sets the history associated with this item.
        /// </summary>
        [Ignore]
        public List<MeterReadingHistory> History { get; set; }

        /// <summary>
        /// Gets the recent history.
        /// </summary>
        [Ignore]
        public List<MeterReadingHistory> RecentHistory
        { 
            get 
            { 
                // Builds a new sorted copy on each read, so adding to the returned list leaves
                // History unchanged. A null History throws here.
                return History.OrderByDescending(x => x.ReadingDate).Take(RecentHistoryCount).ToList(); 
            } 
        }

        /// <summary>
        /// Search means no item is chosen yet; ItemLoaded means the meter fields hold values for
        /// ItemNo.
        /// </summary>
        public enum StateEnum
        {
            Search,
            ItemLoaded
        }
    }
}

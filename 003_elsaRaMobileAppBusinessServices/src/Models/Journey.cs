/*
 * Stored journey header with a date, number, texts, user and status. Its steps are attached in
 * memory only. Complete and GetMinOrderIndex both read Steps, so Steps must be set before either
 * is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class Journey : ModelBase
    {
        public Journey()
        {
        }

        public DateTime Date { get; set; }

        [Collation("nocase")]
        public string Number { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        [Collation("nocase")]
        public string Memo { get; set; }

        [Collation("nocase")]
        public string Username { get; set; }

        public JourneyStatus Status { get; set; }

        /// <summary>
        /// "0" or "1" as the office sends it.
        /// </summary>
        public string InYard { get; set; }

        public string DeliveredToDepot { get; set; }
        [Ignore]
        public List<JourneyStep> Steps { get; set; }

        /// <summary>
        /// True when every step is complete or the status is Confirmed. A journey with an empty
        /// step list counts as complete, because All is true for no elements.
        /// </summary>
        public bool Complete
        {
            get
            {
                return Steps.All(x => x.Complete) || Status == JourneyStatus.Confirmed;
            }
        }

        /// <summary>
        /// Smallest order index over the steps that are runnable in this mode, or 0 when none is.
        /// Example: runnable steps with minima 3 and 1 give 1. A runnable step with no items
        /// contributes 0.
        /// </summary>
        public int GetMinOrderIndex(bool office)
        {
            var v = Steps.Where(x => x.CheckRunnable(office)).Select(x => x.GetMinOrderIndex());
            return v.Any() ? v.Min() : 0;
        }

        public enum JourneyStatus
        {
            Entered = 0,
            Pending = 1,
            Confirmed = 2,
            Cancelled = 9
        }
    }
}

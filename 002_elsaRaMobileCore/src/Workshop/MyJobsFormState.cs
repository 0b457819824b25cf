/*
 * Persisted form state for the "my jobs" screen: the load phase, the selected date or show-all
 * flag, the sort key, and the in-memory list of items.
 */
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.Generic;
using SQLite;

namespace elsaRa.Mobile.Core.Workshop
{
    public class MyJobsFormState : ModelBase
    {
        #region Constructor and Public Fields
        public MyJobsFormState()
        {
            // A new state starts on today's date with an empty list, so Reset shows today's jobs.
            Items = new List<MyJobsFormStateItem>();
            Date = DateTime.Today;
        }

        public StateEnum State { get; set; }

        public enum StateEnum
        {
            Initial,
            ItemsLoaded
        }

        public DateTime Date { get; set; }

        public bool ShowAll { get; set; }

        public SortByEnum SortBy { get; set; }

        /// <summary>
        /// The ordinals 0 to 3 match the keys from GetSortByList and the int stored in app
        /// settings.
        /// </summary>
        public enum SortByEnum
        {
            JobDate,
            ItemNumber,
            JobNumber,
            Sent
        }

        /// <summary>
        /// Items is excluded from the state row and is saved and loaded as separate rows.
        /// </summary>
        [Ignore]
        public List<MyJobsFormStateItem> Items { get; set; }
        #endregion
    }
}

/*
 * One calendar list entry: its event type, the RecId of the item it refers to, a description,
 * notes and a start–end date range.
 */
using elsaRa.Mobile.CommonData.Enums;
using System;

namespace elsaRa.Mobile.CommonData.Models
{
    public class OperatedPlantMyCalendarListItems : ModelBase
    {
        #region Properties

        public MyCalendarEventType.Type Type { get; set; }

        public string ItemRecId { get; set; }

        public string Description { get; set; }

        public string Notes { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        #region ValidMachineStock

        /// <summary>
        /// Defaults to true and stays true unless a caller sets it to false.
        /// </summary>
        public bool ValidMachineStock { get; set; } = true;

        #endregion

        #endregion
    }
}

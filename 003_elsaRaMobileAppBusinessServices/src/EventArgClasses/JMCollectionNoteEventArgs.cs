/*
 * Event data carrying a journey number, an OHR number and the contract entries for a JM collection
 * note.
 */
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class JMCollectionNoteEventArgs : EventArgs
    {
        public string JourneyNumber { get; set; }
        public string OHRNumber { get; set; }
        public List<JMCollectionNoteContract> ContractNumbers { get; set; }
    }
}

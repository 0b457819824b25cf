/*
 * Holds a title and message for a continue question, and whether it arose from a save.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class ItemOtherDepotContinueQuestionEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public bool FromSave { get; set; }
    }
}

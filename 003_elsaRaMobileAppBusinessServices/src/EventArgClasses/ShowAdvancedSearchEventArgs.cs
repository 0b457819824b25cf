/*
 * Base advanced search request holding the search text, an integer filter and a mandatory
 * inspection flag.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class ShowAdvancedSearchEventArgs : EventArgs
    {
        public string SearchText { get; set; }
        public int SearchFilter { get; set; }
        public bool MandatoryInspection { get; set; }
    }
}

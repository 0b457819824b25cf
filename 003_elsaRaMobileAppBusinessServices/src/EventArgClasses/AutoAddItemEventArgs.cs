/*
 * Event data naming an item number to add automatically and whether that item is a container, both
 * set in the constructor.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class AutoAddItemEventArgs : EventArgs
    {
        public AutoAddItemEventArgs(string itemNo, bool isContainer)
        {
            ItemNo = itemNo;
            IsContainer = isContainer;
        }

        public string ItemNo { get; set; }
        public bool IsContainer { get; set; }
    }
}

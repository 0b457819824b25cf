/*
 * Event data carrying the contract prep list group of an updated item.
 */
using elsaRa.Mobile.CommonData.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class ItemUpdatedEventArgs : EventArgs
    {
        public ContractPrepListItem Group { get; set; }
    }
}

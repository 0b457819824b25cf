/*
 * Holds the location menu model: a menu whose Items list is typed to location entries, with each
 * entry tagged by the action it starts.
 */
using System;
using System.Collections.Generic;
using static elsaRa.Mobile.AppBusinessServices.Models.MenuFormState;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.SubMenu
{
    public class LocationMenuFormState
    {
        public LocationMenu SingleLocationMenu { get; set; }

        public class LocationMenu : Menu
        {
            public LocationMenu()
            {
                // The list is created empty here so that callers can Add to it without a null
                // check.
                this.Items = new List<LocationMenuItem>();
            }
            
            public List<LocationMenuItem> Items { get; set; }
        }

        public class LocationMenuItem : MenuItem
        {
            public LocationMenuItemType Type { get; set; }
        }
        
        public enum LocationMenuItemType
        {
            Update,
            Transfer,            
        }
    }
}

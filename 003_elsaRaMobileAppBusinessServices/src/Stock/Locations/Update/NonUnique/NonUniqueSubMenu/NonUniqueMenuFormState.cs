/*
 * Models the non-unique location menu: a menu whose Items are non-unique entries, each tagged
 * Update or New.
 */
using System;
using System.Collections.Generic;
using static elsaRa.Mobile.AppBusinessServices.Models.MenuFormState;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.NonUnique.NonUniqueSubMenu
{
    public class NonUniqueMenuFormState
    {
        public NonUniqueMenu SingleLocationMenu { get; set; }

        public class NonUniqueMenu : Menu
        {
            public NonUniqueMenu()
            {
                // Items starts as an empty list so that entries can be added straight after
                // construction.
                this.Items = new List<NonUniqueMenuItem>();
            }

            public List<NonUniqueMenuItem> Items { get; set; }
        }

        public class NonUniqueMenuItem : MenuItem
        {
            public NonUniqueMenuItemType Type { get; set; }
        }
        
        public enum NonUniqueMenuItemType
        {
            Update,
            New,            
        }
    }
}

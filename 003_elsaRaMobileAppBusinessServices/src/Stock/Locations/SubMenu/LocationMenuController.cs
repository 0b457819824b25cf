/*
 * Builds the single-location menu for a stock location: a titled menu holding an Update entry and
 * a Transfer entry, exposed through FormState for the view to read.
 */
using System;
using static elsaRa.Mobile.AppBusinessServices.Models.MenuFormState;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.SubMenu
{
    public class LocationMenuController
    {
        public LocationMenuFormState FormState { get; set; }
        
        public LocationMenuController()
        {
            BuildMenus();
        }

        private void BuildMenus()
        {
            // FormState is first given an empty placeholder menu, which the finished menu replaces
            // at the end of this method.
            FormState = new LocationMenuFormState() { SingleLocationMenu = new LocationMenuFormState.LocationMenu() };

            LocationMenuFormState.LocationMenu singleLocationMenu = new LocationMenuFormState.LocationMenu
                                                                    {
                                                                        Title = Strings.Location
                                                                    };
            
            // Entries are added in display order, so Update is at index 0 and Transfer at index 1.
            singleLocationMenu.Items.Add(new LocationMenuFormState.LocationMenuItem { Type = LocationMenuFormState.LocationMenuItemType.Update, Title = Strings.Update });
            singleLocationMenu.Items.Add(new LocationMenuFormState.LocationMenuItem { Type = LocationMenuFormState.LocationMenuItemType.Transfer, Title = Strings.Transfer });
            
            FormState.SingleLocationMenu = singleLocationMenu;           
        }
    }
}

/*
 * Builds the menu for a non-unique stock item with Update and New entries. The item's serialised
 * JSON is kept unchanged in SerializedStockItem for the next screen.
 */
using System;
using static elsaRa.Mobile.AppBusinessServices.Models.MenuFormState;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.NonUnique.NonUniqueSubMenu
{
    public class NonUniqueMenuController
    {
        public NonUniqueMenuFormState FormState { get; set; }
        public string SerializedStockItem { get;  set; }

        public NonUniqueMenuController(string stockItem)
        {
            // Null, empty or whitespace JSON is rejected before the menu is built. The text is not
            // parsed here, so malformed JSON passes this check.
            if (string.IsNullOrWhiteSpace(stockItem))
            {
                throw new NullReferenceException(nameof(stockItem));
            }

            SerializedStockItem = stockItem;
            BuildMenus();
        }

        public void BuildMenus()
        {
            // Calling BuildMenus again replaces FormState with a fresh menu rather than adding
            // entries to the old one.
            FormState = new NonUniqueMenuFormState() { SingleLocationMenu = new NonUniqueMenuFormState.NonUniqueMenu() };

            NonUniqueMenuFormState.NonUniqueMenu singleLocationMenu = new NonUniqueMenuFormState.NonUniqueMenu
                                                               {
                                                                   Title = Strings.Location
                                                               };

            // Update sits at index 0 and New at index 1.
            singleLocationMenu.Items.Add(new NonUniqueMenuFormState.NonUniqueMenuItem { Type = NonUniqueMenuFormState.NonUniqueMenuItemType.Update, Title = Strings.Update });
            singleLocationMenu.Items.Add(new NonUniqueMenuFormState.NonUniqueMenuItem { Type = NonUniqueMenuFormState.NonUniqueMenuItemType.New, Title = Strings.New });

            FormState.SingleLocationMenu = singleLocationMenu;           
        }
    }
}

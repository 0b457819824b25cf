/*
 * Supplies the item-creation screen's user-facing messages by implementing
 * IItemCreationTextManager and returning entries from the shared Strings resources. Three of its
 * members are implemented explicitly, so they can be reached only through the interface.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation
{
    public class ItemCreationTextManager : IItemCreationTextManager
    {
        public string PleaseEnterACustomerItemNo()
        {
            return Strings.PleaseEnterACustomerItemno;
        }

        public string PleaseSelectACustomer()
        {
            return Strings.PleaseSelectACustomer;
        }

        string IItemCreationTextManager.Exception()
        {
            return Strings.Exception;
        }

        string IItemCreationTextManager.PleaseSelectSubGroup()
        {
            return Strings.PleaseSelectASubGroup;
        }

        string IItemCreationTextManager.YouMustBeOnline()
        {
            return Strings.YouMustBeOnline;
        }
    }
}

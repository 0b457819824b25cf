/*
 * Declares prompt and error texts for item creation: subgroup and customer selection, customer
 * item number, being online, and exceptions.
 */
namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation;

public interface IItemCreationTextManager
{
    string PleaseSelectSubGroup();
    string YouMustBeOnline();
    string Exception();
    string PleaseSelectACustomer();
    string PleaseEnterACustomerItemNo();
}

/*
 * Binds the shared items list to the enquiry controller, giving the enquiry activity its items
 * page.
 */
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.ItemsFragment;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.ItemsFragment
{
    internal class CrossHireEnquiryItemsFragment : CrossHireItemsFragmentBase<CrossHireEnquiryController>
    {
    }
}

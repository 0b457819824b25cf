/*
 * Specialises the cross-hire header fragment base for the enquiry controller, adding no members of
 * its own.
 */
using elsaRa.Mobile.AppBusinessServices.CrossHire;


namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.HeaderFragments
{
    internal class CrossHireEnquiryHeaderFragment : CrossHireHeaderFragmentBase<CrossHireEnquiryController>
    {
    }
}

/*
 * Binds the shared memo page to the enquiry controller, serving as the enquiry activity's memo
 * page.
 */
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments
{
    internal class CrossHireMemoFragment : CrossHireMemoFragmentBase<CrossHireEnquiryController>
    {
    }
}

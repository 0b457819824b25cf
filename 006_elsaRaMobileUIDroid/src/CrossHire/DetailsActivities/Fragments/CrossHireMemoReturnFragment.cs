/*
 * Binds the shared memo page to the drop-off controller for the drop-off activity's memo page.
 */
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments
{
    internal class CrossHireMemoReturnFragment : CrossHireMemoFragmentBase<CrossHireDropOffController>
    {
    }
}

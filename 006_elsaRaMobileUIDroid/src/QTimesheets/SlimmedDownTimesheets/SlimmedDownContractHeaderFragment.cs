/*
 * Contract header for slimmed-down timesheets. It works as the base header but hides the travel
 * passenger button after the base initialisation.
 */
using Android.Views;
using elsaRa.Mobile.Core.QTimesheets;

namespace elsaRa.Mobile.UI.Droid.QTimesheets.SlimmedDownTimesheets
{
    class SlimmedDownContractHeaderFragment : ContractHeaderFragment
    {

        public override void Init(ContractJobController controller)
        {
            base.Init(controller);
            btnTravelPassenger.Visibility = ViewStates.Gone;
        }
    }
}

/*
 * Off-site travel role fragment for slimmed-down timesheets. It initialises as the base fragment,
 * then hides the travel passenger button.
 */
using Android.Views;
using elsaRa.Mobile.Core.QTimesheets;


namespace elsaRa.Mobile.UI.Droid.QTimesheets.SlimmedDownTimesheets
{
    class SlimmedDownOffSiteTravelRoleFragment : OffsiteTravelRoleFragment
    {

        public override void Init(ContractJobController controller)
        {
            base.Init(controller);
            btnTravelPassenger.Visibility = ViewStates.Gone;
        }
    }

}

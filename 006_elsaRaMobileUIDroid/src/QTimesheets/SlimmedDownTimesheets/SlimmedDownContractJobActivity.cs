/*
 * Slimmed-down variant of the contract job screen. It uses a SlimmedDownContractJobController,
 * registers its own tab fragments, and maps each form state to a set of visible tabs. The tabs
 * build up in a fixed order as the job moves on: contract details, onsite travel, onsite, in
 * progress, timesheet, complete, travel role and offsite travel. Each state shows every tab up to
 * its own and selects that last one. Fragments created by GetFragment get the shared controller
 * through InitializeFragment.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.Core.QTimesheets;
using elsaRa.Mobile.Core.QTimesheets.SlimmedDownTimesheets;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.QTimesheets.SlimmedDownTimesheets
{
    [Activity(Label = "@string/ContractLift", WindowSoftInputMode = SoftInput.AdjustPan)]
    class SlimmedDownContractJobActivity : ContractJobActivity
    {
        /// <summary>
        /// These tags are the keys shared by SetupTabs, GetFragment and the state switch, so each
        /// tag must be spelled the same in all three places.
        /// </summary>
        private const string SlimmedDownContractFragmentTag = "SlimmedDowContractFragment";
        private const string SlimmedDownOnsiteTravelFragmentTag = "SlimmedDowOnsiteTravelFragment";
        private const string SlimmedDownOnSiteFragmentTag = "SlimmedDowOnSiteFragment";
        private const string SlimmedDownInProgressFragmentTag = "SlimmedDowInProgress";
        private const string SlimmedDownTimesheetFragmentTag = "SlimmedDowTimesheetFragment";
        private const string SlimmedDownCompleteJobFragmentTag = "SlimmedDownCompleteJobFragment";
        private const string SlimmedDownOffSiteTravelRoleFragmentTag = "SlimmedDowOffSiteTravelRoleFragment";
        private const string SlimmedDownOffsiteTravelFragmentTag = "SlimmedDowOffsiteTravelFragment";

        /// <summary>
        /// Each fragment is matched by type and given the shared controller. Because `is` also
        /// matches subclasses, the first matching branch wins. Types not listed are left
        /// uninitialised.
        /// </summary>
        public override void InitializeFragment(Fragment fragment)
        {
            if (fragment is SlimmedDownContractHeaderFragment)
            {
                ((SlimmedDownContractHeaderFragment)fragment).Init(controller);
            }
            else if (fragment is TravelFragment)
            {
                ((TravelFragment)fragment).Init(controller);
            }
            else if (fragment is OnSiteFragment)
            {
                ((OnSiteFragment)fragment).Init(controller);
            }
            else if (fragment is TimesheetFragment)
            {
                ((TimesheetFragment)fragment).Init(controller);
            }
            else if (fragment is CompleteJobFragment)
            {
                ((CompleteJobFragment)fragment).Init(controller);
            }
            else if (fragment is CheckFragment)
            {
                ((CheckFragment)fragment).Init(controller);
            }
            else if (fragment is SlimmedDownOffSiteTravelRoleFragment)
            {
                ((SlimmedDownOffSiteTravelRoleFragment)fragment).Init(controller);
            }
            else if (fragment is InProgressFragment)
            {
                ((InProgressFragment)fragment).Init(controller);
            }
        }

        protected override void controller_FormStateChanged(object sender, System.EventArgs e)
        {
            // The state change may arrive off the UI thread, so tab changes and the title update
            // are posted to it.
            RunOnUiThread(() =>
            {
                switch (controller.State.State)
                {
                    // Before any travel starts, the tab strip is hidden and only the contract
                    // details fragment is selected.
                    case ContractJobFormState.StateEnum.ContractLoaded:
                    case ContractJobFormState.StateEnum.Initial:
                        tabManager.HideTabs();
                        tabManager.SelectTab(SlimmedDownContractFragmentTag);
                        break;
                    // Worked example: Onsite shows three tabs (contract, onsite travel, onsite)
                    // and selects onsite. Each later state adds one tab and selects that new tab.
                    case ContractJobFormState.StateEnum.StartTravelOnsite:
                    case ContractJobFormState.StateEnum.StopTravelOnsite:
                        tabManager.ShowTabs(new string[] { SlimmedDownContractFragmentTag, SlimmedDownOnsiteTravelFragmentTag });
                        tabManager.SelectTab(SlimmedDownOnsiteTravelFragmentTag);
                        break;
                    case ContractJobFormState.StateEnum.Onsite:
                        tabManager.ShowTabs(new string[] { SlimmedDownContractFragmentTag, SlimmedDownOnsiteTravelFragmentTag, SlimmedDownOnSiteFragmentTag });
                        tabManager.SelectTab(SlimmedDownOnSiteFragmentTag);
                        break;
                    case ContractJobFormState.StateEnum.InProgress:
                        tabManager.ShowTabs(new string[] { SlimmedDownContractFragmentTag, SlimmedDownOnsiteTravelFragmentTag, SlimmedDownOnSiteFragmentTag, SlimmedDownInProgressFragmentTag });
                        tabManager.SelectTab(SlimmedDownInProgressFragmentTag);
                        break;
                    case ContractJobFormState.StateEnum.Timesheet:
                        tabManager.ShowTabs(new string[] { SlimmedDownContractFragmentTag, SlimmedDownOnsiteTravelFragmentTag, SlimmedDownOnSiteFragmentTag, SlimmedDownInProgressFragmentTag, SlimmedDownTimesheetFragmentTag });
                        tabManager.SelectTab(SlimmedDownTimesheetFragmentTag);
                        break;
                    case ContractJobFormState.StateEnum.CompleteJob:
                        tabManager.ShowTabs(new string[] { SlimmedDownContractFragmentTag, SlimmedDownOnsiteTravelFragmentTag, SlimmedDownOnSiteFragmentTag, SlimmedDownInProgressFragmentTag, SlimmedDownTimesheetFragmentTag, SlimmedDownCompleteJobFragmentTag });
                        tabManager.SelectTab(SlimmedDownCompleteJobFragmentTag);
                        break;
                    case ContractJobFormState.StateEnum.OffSiteTravelRole:
                        tabManager.ShowTabs(new string[] { SlimmedDownContractFragmentTag, SlimmedDownOnsiteTravelFragmentTag, SlimmedDownOnSiteFragmentTag, SlimmedDownInProgressFragmentTag, SlimmedDownTimesheetFragmentTag, SlimmedDownCompleteJobFragmentTag, SlimmedDownOffSiteTravelRoleFragmentTag});
                        tabManager.SelectTab(SlimmedDownOffSiteTravelRoleFragmentTag);
                        break;
                    case ContractJobFormState.StateEnum.StartTravelOffsite:
                    case ContractJobFormState.StateEnum.StopTravelOffsite:
                        tabManager.ShowTabs(new string[] { SlimmedDownContractFragmentTag, SlimmedDownOnsiteTravelFragmentTag, SlimmedDownOnSiteFragmentTag, SlimmedDownInProgressFragmentTag, SlimmedDownTimesheetFragmentTag, SlimmedDownCompleteJobFragmentTag, SlimmedDownOffSiteTravelRoleFragmentTag, SlimmedDownOffsiteTravelFragmentTag });
                        tabManager.SelectTab(SlimmedDownOffsiteTravelFragmentTag);
                        break;
                    // Any other state leaves the tabs and selection as they were, but the title
                    // and menu below are still updated.
                    default:
                        break;
                }

                // The title reads Check only when a contract is loaded with ContractLift equal to
                // 1. A null contract or any other value gives Contract.
                if (controller.State.Contract != null && controller.State.Contract.ContractLift == 1)
                {
                    Title = Resources.GetString(Resource.String.Check);
                }
                else
                {
                    Title = Resources.GetString(Resource.String.Contract);
                }

                // Invalidating the options menu rebuilds it for the new state.
                InvalidateOptionsMenu();
            });

        }

        protected override void SetupTabs()
        {
            // GetFragment is passed in as the factory the tab manager uses to create a fragment
            // for each tag.
            tabManager = new TabManager(this, GetFragment, 1);
            // The tabs are registered in the same order the state switch reveals them. The Travel
            // title is used for both the onsite and the offsite travel tabs.
            tabManager.AddFragment(Resource.String.ContractDetails, SlimmedDownContractFragmentTag);
            tabManager.AddFragment(Resource.String.Travel, SlimmedDownOnsiteTravelFragmentTag);
            tabManager.AddFragment(Resource.String.OnSite, SlimmedDownOnSiteFragmentTag);
            tabManager.AddFragment(Resource.String.InProgress, SlimmedDownInProgressFragmentTag);
            tabManager.AddFragment(Resource.String.Timesheet, SlimmedDownTimesheetFragmentTag);
            tabManager.AddFragment(Resource.String.Complete, SlimmedDownCompleteJobFragmentTag);
            tabManager.AddFragment(Resource.String.TravelRole, SlimmedDownOffSiteTravelRoleFragmentTag);
            tabManager.AddFragment(Resource.String.Travel, SlimmedDownOffsiteTravelFragmentTag);
            
        }

        protected override Fragment GetFragment(string fragmentTag)
        {
            switch (fragmentTag)
            {
                case SlimmedDownContractFragmentTag:
                    return new SlimmedDownContractHeaderFragment();
                case SlimmedDownOnsiteTravelFragmentTag:
                    // The same TravelFragment type serves both travel tabs. The flag is true for
                    // onsite travel and false for offsite travel.
                    return new TravelFragment(true);
                case SlimmedDownOnSiteFragmentTag:
                    return new OnSiteFragment();
                case SlimmedDownTimesheetFragmentTag:
                    return new TimesheetFragment();
                case SlimmedDownCompleteJobFragmentTag:
                    return new CompleteJobFragment();
                case SlimmedDownOffSiteTravelRoleFragmentTag:
                    return new SlimmedDownOffSiteTravelRoleFragment();
                case SlimmedDownOffsiteTravelFragmentTag:
                    return new TravelFragment(false);
                case SlimmedDownInProgressFragmentTag:
                    return new InProgressFragment();
                default:
                    // An unknown tag returns null rather than a fragment.
                    return null;
            }
        }

        protected override ContractJobController GetController()
        {
            // Supplies the slimmed-down controller, built with an ImageLoader bound to this
            // session and activity.
            return new SlimmedDownContractJobController(Session, new ImageLoader(Session, this));
        }
    }


}

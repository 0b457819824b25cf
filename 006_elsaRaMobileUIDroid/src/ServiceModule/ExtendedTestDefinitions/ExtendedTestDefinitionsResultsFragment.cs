/*
 * Shows the results list for an extended test definition through ExtendedTestDefinitionsAdapter.
 * It also decides which summary controls appear, using the session's settings read through
 * ISettingsManager.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using Android.Views;
using Android.Widget;
using Object = Java.Lang.Object;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ExtendedTestDefinitions
{
    class ExtendedTestDefinitionsResultsFragment : TestResultsFragment
    {
        /// <summary>
        /// The new modifier hides the base FragmentTag, giving this fragment its own tag.
        /// </summary>
        public new const string FragmentTag = "ExtendedTestDefinitionsResultsFragment";

        protected override void SetAdapter()
        {
            adapter = new ExtendedTestDefinitionsAdapter(Activity, controller.State.Results, controller);
            ListAdapter = adapter;
        }

        protected override void SetUpControlsThatNeedTheController()
        {
            btnPassAll.Visibility = ViewStates.Gone; // Not relevant here
            // Saving an incomplete test is offered only when the mobile SaveIncompleteTests option
            // is on.
            btnSaveIncomplete.Visibility = ((ISettingsManager)controller.Session).MobileSystemOptions.SaveIncompleteTests ? ViewStates.Visible : ViewStates.Gone;
            btnContinue.Visibility = ((ISettingsManager)controller.Session).MobileSystemOptions.SaveIncompleteTests ? ViewStates.Visible : ViewStates.Gone;

            spiOverallResult.Visibility = ViewStates.Visible;
            spiCustomOverallResult.Visibility = ViewStates.Gone;

            // When certificates must be approved, the approval radio is shown but disabled, and it
            // is checked only when the definition's RequiresApproval equals 1.
            if (((ISettingsManager)controller.Session).SystemOptions.TestCertsMustBeApproved)
            {
                llApproval.Visibility = ViewStates.Visible;
                radRequiresApproval.Visibility = ViewStates.Visible;
                radRequiresApproval.Enabled = false;
                if (controller.State.TestDefinition.RequiresApproval == 1)
                {
                    radRequiresApproval.Checked = true;
                }

            }
            else
            {
                llApproval.Visibility = ViewStates.Gone;
                radRequiresApproval.Visibility = ViewStates.Gone;
            }
            // This runs after the earlier assignment, so TestSignature, not SaveIncompleteTests,
            // decides whether btnContinue ends up visible.
            btnContinue.Visibility = ((ISettingsManager)controller.Session).MobileSystemOptions.TestSignature ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}

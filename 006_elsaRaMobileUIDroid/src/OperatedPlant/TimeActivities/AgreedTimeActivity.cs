/*
 * Shows an agreed booking's periods in one read-only AgreedTimeFragment tab, with a controller
 * built from the session alone.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities
{
    /// <summary>
    /// An agreed booking's time periods, read only.
    /// </summary>
    [Activity(Label = "@string/AgreedTime", WindowSoftInputMode = SoftInput.AdjustResize)]
    class AgreedTimeActivity : MVVMMultiFragmentActivityBase<AgreedTimeController>
    {
        protected override AgreedTimeController BuildNewController()
        {
            return new AgreedTimeController(Session);
        }

        protected override void SetUpFragmentList()
        {
            fragments = new List<FragmentDetails>
            {
                new FragmentDetails { LabelId = Resource.String.AgreedTime, FragmentType = typeof(AgreedTimeFragment) }
            };
        }

        /// <summary>
        /// This screen derives straight from the multi-fragment base rather than TimeActivityBase,
        /// so it makes the pause call to OnActivityStop itself.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            controller.OnActivityStop();
        }

        /// <summary>
        /// Cancelling resets the controller and then runs the base cancel, where the editable time
        /// screens call OnActivityFinish instead.
        /// </summary>
        protected override void RequestCancel()
        {
            controller.Reset();
            base.RequestCancel();
        }
    }
}

/*
 * Hosts the operator's schedule list as one portrait fragment, with a controller built from the
 * session that shows a warning dialog when the controller reports an end date before a start date.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.ScheduleList;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.ScheduleList
{
    /// <summary>
    /// Host of the operator's schedule list (the My schedule tile).
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "@string/MySchedule", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class MyScheduleActivity : MVVMSingleFragmentActivityBase<MyScheduleController>
    {
        protected override string FragmentTag => "MyScheduleListFragment";

        protected override Func<Fragment> FragmentConstructor => () => new MyScheduleListFragment();

        /// <summary>
        /// The warning handler is attached before the controller is returned, so it is in place
        /// from the first use; RunOnUiThread puts the dialog on the UI thread whichever thread
        /// raises the event.
        /// </summary>
        protected override MyScheduleController BuildNewController()
        {
            var scheduleController = new MyScheduleController(Session);
            scheduleController.EndDateBeforeStartDate += (sender, e) =>
                RunOnUiThread(() => DialogHelper.ShowWarning(this, string.Empty, GetString(Resource.String.EndDateBeforeStartDate)));
            return scheduleController;
        }

        protected override void OnPause()
        {
            base.OnPause();
            controller.OnActivityStop();
        }
    }
}

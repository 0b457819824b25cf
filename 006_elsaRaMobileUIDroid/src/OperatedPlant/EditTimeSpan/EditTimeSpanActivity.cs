/*
 * Hosts a single fragment for editing one timesheet period, which the launching intent passes as
 * JSON under the key constant below. The base class calls BuildNewController to create the
 * controller from the session and that period. When the screen is cancelled or destroyed, the
 * controller is replaced with one over a new empty period.
 */
using System;

using Android.App;
using Android.Views;

using elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;

using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan
{
    [Activity(Label = "@string/EditTimeSpan", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class EditTimeSpanActivity : MVVMSingleFragmentActivityBase<EditTimespanController>
	{
		/// <summary>
		/// The launching intent must put the serialized period under this extra key for
		/// BuildNewController to read.
		/// </summary>
		public const string MyScheduleEditTimePeriodsKey = "MyScheduleEditTimePeriods";

		protected override string FragmentTag
		{
			get { return "EditTimeSpanFragment"; }
		}

		protected override Func<Fragment> FragmentConstructor
		{
			get { return () => new EditTimeSpanFragment(); }
		}

		protected override EditTimespanController BuildNewController()
		{
			var periodsToBeEdited =  JsonConvert.DeserializeObject<MobileTimesheetPeriod>(Intent.GetStringExtra(MyScheduleEditTimePeriodsKey));
			
			return new EditTimespanController(Session, periodsToBeEdited);
		}

		protected override void HandleActivityCancel()
        {
			Finish();
			// Finish runs first, and the controller is then swapped, dropping the edited period.
			controller = new EditTimespanController(Session, new MobileTimesheetPeriod());
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
			// The same swap also runs after base teardown, so any destroy path, not only cancel,
			// replaces the controller.
			controller = new EditTimespanController(Session, new MobileTimesheetPeriod());
        }
    }
}

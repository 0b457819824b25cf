/*
 * Hosts the travel variant of the timespan fragment and builds its controller from a starting date
 * passed by the caller. The date is read as a JSON-serialized DateTime under CurrentDateKey,
 * falling back to the current time. The ReturnTravelKey flag is not read here; the fragment reads
 * it from this activity's intent when it builds its result.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan
{
    [Activity(Label = "@string/AddTravel", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class AddTravelTimespanActivity : MVVMSingleFragmentActivityBase<AddTravelTimespanController>
    {
        protected override string FragmentTag => "AddTravelTimeSpanFragment";

        protected override Func<Fragment> FragmentConstructor => () => new AddTravelTimeSpanFragment();

        protected override AddTravelTimespanController BuildNewController()
        {
            var currentDateString = Intent.GetStringExtra("CurrentDateKey");
            // A missing extra gives DateTime.Now; a present one must deserialize as a DateTime, or
            // this throws.
            var currentDate = currentDateString == null ? DateTime.Now : JsonConvert.DeserializeObject<DateTime>(currentDateString);

            return new AddTravelTimespanController(Session, currentDate);
        }

        protected override void HandleActivityCancel()
        {
            // After Finish, a fresh controller dated now replaces the one used for the cancelled
            // entry.
            Finish();
            controller = new AddTravelTimespanController(Session, DateTime.Now);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Destruction performs the same reset, so the field never keeps the finished entry's
            // controller.
            controller = new AddTravelTimespanController(Session, DateTime.Now);
        }
    }
}

/*
 * Hosts the add-timespan fragment and builds its controller from a starting date passed by the
 * caller. The date arrives as a JSON-serialized DateTime under the CurrentDateKey extra, and the
 * current time is used when that extra is absent.
 */
using System;
using Android.App;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan
{
    [Activity(Label = "@string/AddTimeSpan", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class AddTimeSpanActivity : MVVMSingleFragmentActivityBase<AddTimespanController>
    {
        protected override string FragmentTag => "AddTimeSpanFragment";

        protected override Func<Fragment> FragmentConstructor => () => new AddTimeSpanFragment();

        protected override AddTimespanController BuildNewController()
        {
            var currentDateString = Intent.GetStringExtra("CurrentDateKey");
            // A missing extra falls back to DateTime.Now; a present one must be valid JSON for a
            // DateTime, or deserialization throws.
            var currentDate = currentDateString == null ? DateTime.Now : JsonConvert.DeserializeObject<DateTime>(currentDateString);

            return new AddTimespanController(Session, currentDate);
        }

        protected override void HandleActivityCancel()
        {
            // After Finish, the field is given a fresh controller dated now, so the cancelled
            // entry's state is not kept in it.
            Finish();
            controller = new AddTimespanController(Session, DateTime.Now);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The same reset runs on destruction, whether or not a cancel happened first.
            controller = new AddTimespanController(Session, DateTime.Now);
        }
    }
}

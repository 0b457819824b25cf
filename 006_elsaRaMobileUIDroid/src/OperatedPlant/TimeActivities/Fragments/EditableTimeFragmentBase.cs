/*
 * Adds editing to the timesheet period list. A tap sends the chosen period as JSON to
 * EditTimeSpanActivity, and the edited period comes back through OnActivityResult to the
 * controller. A long press asks for confirmation before the controller deletes the period. Row
 * positions index controller.TimesheetPeriods, which is the collection the base class builds the
 * list adapter on, so a clicked position always names the period shown in that row.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan;
using Newtonsoft.Json;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments
{
    public abstract partial class EditableTimeFragmentBase<TController> : TimeFragmentBase<TController>
        where TController : IEditableTimeController, IMVVMController
    {
        /// <summary>
        /// Request code for the period editor, kept apart from the value 1 the signature fragments
        /// use for their own requests.
        /// </summary>
        public const int EditTimeSpansRequestCode = 2;

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Any Ok result is taken as an edited period, whatever the request code.
            if ((int)resultCode == (int)Result.Ok)
            {
                var serializedDataString = data.GetStringExtra("TimePeriodKey");

                // The "TimePeriodKey" extra goes to the controller as the raw serialized string.
                controller.UpdateTimeSheetPeriod(serializedDataString);
            }
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            ListView.ItemClick += ListViewOnItemClick;
            ListView.ItemLongClick += ListView_ItemLongClick;
        }

        /// <summary>
        /// A tapped period opens in the period editor; its result comes back to OnActivityResult.
        /// </summary>
        private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var period = controller.TimesheetPeriods[e.Position];
            var intent = new Intent(Activity, typeof(EditTimeSpanActivity));
            intent.PutExtra(EditTimeSpanActivity.MyScheduleEditTimePeriodsKey, JsonConvert.SerializeObject(period));
            StartActivityForResult(intent, EditTimeSpansRequestCode);
        }

        /// <summary>
        /// A long press offers to delete the period.
        /// </summary>
        private void ListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var period = controller.TimesheetPeriods[e.Position];
            // The period is captured at press time, so the confirmed delete acts on that object
            // even if positions shift before the dialog is answered.
            DialogHelper.ShowAreYouSure(Activity, GetString(Resource.String.DeleteTimeSpan), (x, y) => controller.DeleteTimeSheetPeriod(period));
        }
    }
}

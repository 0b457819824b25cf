using Android.Content;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments
{
    public abstract partial class EditableTimeFragmentBase<TController>
    {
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
            DialogHelper.ShowAreYouSure(Activity, GetString(Resource.String.DeleteTimeSpan), (x, y) => controller.DeleteTimeSheetPeriod(period));
        }
    }
}

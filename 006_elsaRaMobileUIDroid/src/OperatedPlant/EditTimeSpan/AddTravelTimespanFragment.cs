/*
 * Travel variant of the timespan fragment: it inflates the travel layout and keeps the base date
 * and time controls unchanged. Its result intent carries the serialized period plus the
 * ReturnTravelKey flag copied from the intent that started the host activity.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan
{
    public class AddTravelTimeSpanFragment : TimespanFragmentBase<AddTravelTimespanController>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.TimeSpanAddTravel, container, false);
            return v;
        }

        protected override Intent BuildIntent(string timePeriodJson)
        {
            var intent = new Intent();

            intent.PutExtra(TimePeriodKey, timePeriodJson);

            // Defaults to false when the caller set no flag, so the result always carries an
            // explicit value.
            var returnTravel = Activity.Intent.GetBooleanExtra("ReturnTravelKey", false);
            intent.PutExtra("ReturnTravelKey", returnTravel);

            return intent;
        }
    }
}

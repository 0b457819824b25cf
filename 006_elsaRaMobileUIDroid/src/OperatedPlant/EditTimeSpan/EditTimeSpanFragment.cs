using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan
{
    /// <summary>
    /// Form for an existing period's start and end, returning it as JSON under TimePeriodKey.
    /// </summary>
    public class EditTimeSpanFragment : TimespanFragmentBase<EditTimespanController>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.EditTimeSpan, container, false);
            return v;
        }
    }
}

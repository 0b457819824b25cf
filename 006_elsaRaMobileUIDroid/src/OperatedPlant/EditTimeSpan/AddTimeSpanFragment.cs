/*
 * Supplies the add-timespan screen: it inflates its own layout and adds a type spinner on top of
 * the start/end date and time controls that the base class wires up. The spinner's selected
 * position is pushed straight into the controller's TypeIndex. When the base save handler has
 * validated and serialized the period, this class returns only that JSON in the result intent.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Bindings;
using System;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan
{
    public class AddTimeSpanFragment : TimespanFragmentBase<AddTimespanController>
    {
        /// <summary>
        /// Type selector, created and hooked up in SetupControls, so it stays null until Init has
        /// run.
        /// </summary>
        private Spinner spiTimespanType;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Kept in the shared field v because SetupControls looks up every control inside this
            // view.
            v = inflater.Inflate(Resource.Layout.NewTimeSpan, container, false);
            return v;
        }

        protected override Intent BuildIntent(string timePeriodJson)
        {
            var intent = new Intent();
            intent.PutExtra(TimePeriodKey, timePeriodJson);
            return intent;
        }

        protected override void SetupControls()
        {
            // The base call wires the shared date, time and save controls before the spinner is
            // added.
            base.SetupControls();

            spiTimespanType = v.FindViewById<Spinner>(Resource.Id.type);
            // The array order sets the index that reaches the controller: position 0 is
            // OpsMan2020_Task, 1 is ContactReason_BreakdownText and 2 is TransitTravel, so
            // reordering it changes what TypeIndex means.
            var adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, new string[] {
                   Resources.GetString(Resource.String.OpsMan2020_Task),
                   Resources.GetString(Resource.String.ContactReason_BreakdownText),
                   Resources.GetString(Resource.String.TransitTravel)
            });
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spiTimespanType.Adapter = adapter;

            spiTimespanType.ItemSelected += spiTimespanType_ItemSelected;
        }

        void spiTimespanType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The raw zero-based position is stored unmapped; the controller alone interprets it.
            controller.TypeIndex = e.Position;
        }
    }
}

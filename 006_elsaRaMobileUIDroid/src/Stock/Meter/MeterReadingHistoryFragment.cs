/*
 * Shows the meter reading history held in a controller's state as a list and refreshes it whenever
 * that controller raises FormStateChanged. Init stores the controller, subscribes to its event and
 * builds the adapter from the current history. OnActivityCreated hands the fragment to the hosting
 * activity when that activity implements IFragmentActivity. OnDestroy removes the handler.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Stock.MeterReading;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Stock.Meter
{
	class MeterReadingHistoryFragment : ListFragment
	{
		public const string FragmentTag = "MeterReadingHistoryListFragment";

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.MeterReadingHistoryList, container, false);
			view.FindViewById(Resource.Id.HistoryHeader).Visibility = ViewStates.Gone;
			view.FindViewById<TextView>(Resource.Id.SelectedProductTitle).Text = string.Empty;
			return view;
		}

		MeterReadingAdapter adapter;
		MeterReadingControllerBase controller;
		public void Init(MeterReadingControllerBase controller)
		{
			// Calling Init again with the same controller adds no second handler, but it still
			// rebuilds the adapter from the current history.
			if (this.controller != controller)
			{
				this.controller = controller;
				this.controller.FormStateChanged += controller_FormStateChanged;
			}
				
			adapter = new MeterReadingAdapter(Activity, this.controller.State.History); 
			ListAdapter = adapter;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			var activity = Activity as IFragmentActivity;
			activity?.InitializeFragment(this);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (controller != null)
			{
				controller.FormStateChanged -= controller_FormStateChanged;
			}
		}

		void controller_FormStateChanged(object sender, EventArgs e)
		{
			// An event that arrives before Init has built the adapter, or after the fragment has
			// lost its activity, is dropped.
			if (adapter != null && Activity != null)
			{
				// The event may be raised off the UI thread, so the adapter update is posted to
				// it.
				Activity.RunOnUiThread(() =>
				{
					adapter.UpdateItems(controller.State.History);
				});
			}
		}
	}
}

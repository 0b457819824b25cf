/*
 * Shows the job detail page of the wizard and keeps it tied to a
 * FitterBookingAllocationController. Once the host activity exists and implements
 * IFragmentActivity, the fragment passes itself to InitializeFragment. Init then takes the
 * controller, listens for its FormStateChanged event and refreshes. OnPause saves the controller's
 * state, and OnDestroy removes the event handler.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using System;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
	class DetailFragment : Fragment
	{
		FitterBookingAllocationController controller;

		public DetailFragment()
		{

		}

		public void Init(FitterBookingAllocationController controller)
		{
			// Comparing references means calling Init again with the same controller does not
			// attach the handler twice. Each new controller gets its own subscription.
			if (this.controller != controller)
			{
				this.controller = controller;
				this.controller.FormStateChanged += controller_FormStateChanged;
			}

			RefreshState();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View v = inflater.Inflate(Resource.Layout.FragmentWSJobDetail, container, false);

			SetupControls(v);

			return v;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			if (this.Activity is IFragmentActivity)
			{
				((IFragmentActivity)this.Activity).InitializeFragment(this);
			}

		}

		public override void OnPause()
		{
			base.OnPause();

			UpdateState();

			controller.SaveState();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			if (controller != null)
			{
				controller.FormStateChanged -= controller_FormStateChanged;
			}

		}

		private void SetupControls(View v)
		{

		}

		#region Event Handlers

		void controller_FormStateChanged(object sender, EventArgs e)
		{
			// After the fragment is detached, Activity is null and the update is skipped.
			// Otherwise RefreshState is sent to the UI thread.
			if (this.Activity != null)
			{
				this.Activity.RunOnUiThread(() =>
				{
					RefreshState();
				});
			}
		}

		#endregion EventHandlers

		private void RefreshState()
		{
			var state = controller.State;

		}

		private void UpdateState()
		{

		}
	}
}

/*
 * Shows a timesheet's header details and a Start button bound to a TimesheetEntryController. The
 * host IFragmentActivity calls Init from OnActivityCreated, which subscribes to FormStateChanged
 * and draws the state. The button calls StartTimesheet, and after each state change RefreshState
 * either enables Start or replaces its caption with the recorded start time.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Timesheets;
using elsaRa.Mobile.Core.DefectCheckList;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Timesheets
{
	class StartFragment : Fragment
	{
		private TimesheetEntryController controller;

		private HeaderDetails headerDetails;
		private Button btnStart;

		public StartFragment()
		{ }

		public void Init(TimesheetEntryController controller)
		{
			if (this.controller != controller)
			{
				this.controller = controller;
				// The handler is attached only when the controller changes, so repeated Init calls
				// do not subscribe twice.
				this.controller.FormStateChanged += this.controller_FormStateChanged;
			}

			this.RefreshState();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.THaulTimesheetStart, container, false);
			this.SetupControls(view);
			return view;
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
			this.UpdateState();
			// Saves the controller state each time the fragment pauses.
			this.controller.SaveState();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (this.controller != null)
			{
				this.controller.FormStateChanged -= this.controller_FormStateChanged;
			}
		}

		private void SetupControls(View v)
		{
			this.headerDetails = new HeaderDetails(v);
			this.btnStart = v.FindViewById<Button>(Resource.Id.btnStart);
			this.btnStart.Click += new EventHandler(btnStart_Click);
		}

		private void controller_FormStateChanged(object sender, EventArgs e)
		{
			// Skips the redraw when the fragment is no longer attached to an activity.
			if (this.Activity != null)
			{
				this.Activity.RunOnUiThread(() =>
				{
					this.RefreshState();
				});
			}
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			this.controller.StartTimesheet();
		}

		private void RefreshState()
		{
			this.headerDetails.RefreshState(this.controller.State);

			// Depends on the enum order: every state up to and including Start still allows
			// starting. Any later state disables the button and shows the start date and time on
			// it, for example "date time" from ToShortDateString and ToShortTimeString.
			if (this.controller.State.State <= TimesheetEntryFormState.StateEnum.Start)
			{
				this.btnStart.Enabled = true;
				this.btnStart.Text = this.Activity.Resources.GetString(Resource.String.Start);
			}
			else
			{
				this.btnStart.Enabled = false;
				this.btnStart.Text = string.Format("{0} {1}", this.controller.State.StartTime.ToShortDateString(), this.controller.State.StartTime.ToShortTimeString());
			}
		}

		private void UpdateState()
		{ }
	}
}

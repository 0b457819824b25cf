/*
 * Hosts the three timesheet tabs around one TimesheetEntryController kept in a retained task
 * fragment. OnCreate takes the controller from that fragment, or creates it and sets it up from
 * the intent extras on first start. The activity then subscribes to the controller's events, and
 * builds the tabs, whose fragments get the same controller through InitializeFragment. Controller
 * state changes rebuild the options menu, showing Stop only in the Stop state. Pausing saves the
 * controller state, and the hours picker reports its choices back through NumberSelected.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.Timesheets;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Timesheets
{
	/// <summary>
	/// Timesheet entry for the item and contract picked on the new timesheet screen (extras Item,
	/// Contract and CIRecID): start, checklist and the operator's hours, one tab each. Once the
	/// checklist is saved, the Stop menu item ends the day and opens the hours.
	/// </summary>
	[Activity(Label = "@string/Timesheet", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	class TimesheetEntryActivity : ActivityBase, IFragmentActivity, NumberPickerFragment.INumberPickerListener
	{
		private const string StartTag = "StartFragment";
		private const string ChecklistTag = "DefectTimesheetFragment";
		private const string TimesheetTag = "OperatorTimesheetFragment";
		private const int StopMenuId = 1;

		private TimesheetEntryTaskFragment taskFragment;
		private TimesheetEntryController controller;
		private TabManager tabManager;

		/// <summary>
		/// Each tab fragment is handed the activity's controller here; a fragment of any other type
		/// is ignored.
		/// </summary>
		public void InitializeFragment(Fragment fragment)
		{
			if (fragment is StartFragment)
			{
				((StartFragment)fragment).Init(this.controller);
			}
			else if (fragment is DefectTimesheetFragment)
			{
				((DefectTimesheetFragment)fragment).Init(this.controller);
			}
			else if (fragment is OperatorTimesheetFragment)
			{
				((OperatorTimesheetFragment)fragment).Init(this.controller);
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// The retained task fragment outlives activity re-creation, so a rotated activity
			// finds the controller it had before.
			this.taskFragment = TaskFragment.GetFragment<TimesheetEntryTaskFragment>(this.FragmentManager, TimesheetEntryTaskFragment.FragmentTag);

			// Only a first start has no controller yet, so only then are the intent extras read
			// and the item warning shown.
			if (this.taskFragment.Controller == null)
			{
				this.controller = new TimesheetEntryController(Session);
				this.controller.Initialize();
				this.taskFragment.Controller = this.controller;

				// A false result means the item is not on the contract; the warning is shown but
				// the screen stays open.
				if (!this.controller.InitialSetup(Intent.GetStringExtra("Item"), Intent.GetStringExtra("Contract"), Intent.GetStringExtra("CIRecID")))
				{
					DialogHelper.ShowWarning(this, Resource.String.Timesheet, Resource.String.ItemNotOnContract);
				}
			}
			else
			{
				this.controller = this.taskFragment.Controller;
			}
			// The controller outlives this activity, so these handlers are removed in OnDestroy;
			// otherwise the destroyed activity would stay referenced and keep receiving events.
			this.controller.ShowMessage += this.controller_ShowMessage;
			this.controller.FormStateChanged += this.controller_FormStateChanged;
			this.ActionBar.SetDisplayHomeAsUpEnabled(true);

			this.tabManager = new TabManager(this, this.GetFragment, 2);
			this.tabManager.AddFragment(Resource.String.Start, StartTag);
			this.tabManager.AddFragment(Resource.String.Checklist, ChecklistTag);
			this.tabManager.AddFragment(Resource.String.Timesheet, TimesheetTag);
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			menu.Add(0, StopMenuId, 0, Resource.String.Stop);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			// Stop shows only while the form is in the Stop state; a state change invalidates the
			// menu so this check runs again.
			menu.FindItem(StopMenuId).SetVisible(this.controller.State.State == TimesheetEntryFormState.StateEnum.Stop);
			return base.OnPrepareOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == StopMenuId)
			{
				// The day is stopped first so that the hours tab shown next reflects it.
				this.controller.StopTimesheet();
				this.controller.ShowTimesheet();
				return true;
			}
			if (item.ItemId == Android.Resource.Id.Home)
			{
				this.OnBackPressed();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Raising the event on resume refreshes the menu and any listeners from the state kept
			// while the screen was away.
			this.controller.RaiseFormStateChanged();
		}

		protected override void OnPause()
		{
			base.OnPause();
			// Saving on every pause keeps the entry if the process is ended while in the
			// background.
			this.controller.SaveState();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (this.controller != null)
			{
				this.controller.ShowMessage -= this.controller_ShowMessage;
				this.controller.FormStateChanged -= this.controller_FormStateChanged;
			}
		}

		private Fragment GetFragment(string tag)
		{
			switch (tag)
			{
				case StartTag:
					return new StartFragment();
				case ChecklistTag:
					return new DefectTimesheetFragment();
				case TimesheetTag:
					return new OperatorTimesheetFragment();
			}
			// Only the three tags added in OnCreate are expected; any other tag throws.
			throw new Exception("Unexpected fragment");
		}

		/// <summary>
		/// The hours picker's key is the cell's tag, "slot-day key".
		/// </summary>
		public void NumberSelected(double value, string memo, string key)
		{
			// The slot is only the first character, so it must be a single digit; the day key
			// starts after the separator at index 1. For "3-abc" this calls UpdateHours("abc", 3,
			// value, memo).
			this.controller.UpdateHours(key.Substring(2), int.Parse(key.Substring(0, 1)), value, memo);
		}

		private void controller_FormStateChanged(object sender, EventArgs e)
		{
			// Controller events may be raised off the UI thread, so the menu is invalidated on the
			// UI thread.
			this.RunOnUiThread(this.InvalidateOptionsMenu);
		}

		private void controller_ShowMessage(object sender, ShowMessageEventArgs e)
		{
			this.RunOnUiThread(() =>
			{
				DialogHelper.ShowMessage(this, e);
			});
		}
	}

	/// <summary>
	/// Keeps the timesheet entry controller across activity re-creation and runs its saves off the
	/// UI thread.
	/// </summary>
	class TimesheetEntryTaskFragment : TaskFragment
	{
		internal const string FragmentTag = "TimesheetEntryTaskFragment";

		internal TimesheetEntryController Controller { get; set; }

		/// <summary>
		/// The save runs through ExecuteGenericTask on the Controller held by this fragment, so it
		/// must be set before this is called.
		/// </summary>
		public void SaveTimesheet()
		{
			ExecuteGenericTask(() => Controller.SaveTimesheet());
		}
	}
}

/*
 * Hosts the defect delivery screen. OnCreate gets a DefectDeliveryController through the task
 * fragment and copies the group, record id, key and container number from the starting intent into
 * its state. It then adds a DefectDeliveryFragment, and InitializeFragment hands that fragment the
 * controller. On resume the checklist is loaded and a form-state change is raised so the fragment
 * can refresh. Leaving by Home or Back returns the state's Checked and Key values to the caller
 * with Result.Ok and resets the controller.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

using elsaRa.Mobile.Core.DefectCheckList;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;
using elsaRa.Mobile.Interfaces;


namespace elsaRa.Mobile.UI.Droid.POD
{
	[Activity(Label = "@string/DefectDelivery", WindowSoftInputMode = global::Android.Views.SoftInput.StateAlwaysHidden)]
	class DefectDeliveryActivity : ActivityBase, IFragmentActivity, EditTextDialogFragment.IEditTextDialogFragmentListener
	{
		/// <summary>
		/// These are the intent extra names read in OnCreate; Key and Checked also name the extras
		/// of the result set in FinishActivity.
		/// </summary>
		public const string GroupKey = "GroupKey";
		public const string CiRecid = "CiRecid";
		public const string ContNoKey = "ContNo";

		public const string Key = "Key";
		public const string Checked = "Checked";

		private DefectDeliveryTaskFragment taskFragment;
		private DefectDeliveryController controller;

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					FinishActivity();
					return true;
			}
			return base.OnOptionsItemSelected(item);
		}


		public override void OnBackPressed()
		{
			FinishActivity();
		}

		/// <summary>
		/// The result is built before Reset, because Checked and Key come from the state of the
		/// same controller that Reset is called on; the result code is always Ok.
		/// </summary>
		public void FinishActivity()
		{
			Intent data = new Intent();

			data.PutExtra(Checked, controller.State.Checked);
			data.PutExtra(Key, controller.State.Key);

			SetResult(Result.Ok, data);

			controller.Reset();
			Finish();
		}

		#region IFragmentActivity

		public void InitializeFragment(Fragment fragment)
		{
			var f = fragment as DefectDeliveryFragment;
			if (f != null)
			{
				f.Init(controller);
			}
		}

		#endregion

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			taskFragment = TaskFragment.GetFragment<DefectDeliveryTaskFragment>(FragmentManager, DefectDeliveryTaskFragment.FragmentTag);
			// When the task fragment holds no controller yet, a new controller is
			// created and stored on the task fragment.
			if (taskFragment.Controller == null)
			{
				controller = new DefectDeliveryController(Session);
				controller.Initialize();
				taskFragment.Controller = controller;
			}
			else
			{
				controller = taskFragment.Controller;
			}

			ActionBar.SetDisplayHomeAsUpEnabled(true);

			//Set values from intent into State
			controller.State.GrpCode = this.Intent.GetStringExtra(GroupKey);
			controller.State.CIRecId = this.Intent.GetStringExtra(CiRecid);
			controller.State.Key = this.Intent.GetStringExtra(Key);
			controller.State.ContNo = this.Intent.GetStringExtra(ContNoKey);
			// EntryDate is set to the current time on every OnCreate, including one that reuses a
			// controller from the task fragment.
			controller.State.EntryDate = DateTime.Now;

			SetupFragment();
		}

		protected override void OnResume()
		{
			base.OnResume();

			// LoadChecklist is called with false, then FormStateChanged is raised; the fragment
			// subscribes to that event in its Init.
			controller.LoadChecklist(false);
			controller.RaiseFormStateChanged();
		}

		private void SetupFragment()
		{
			Fragment fragment = this.FragmentManager.FindFragmentByTag(DefectDeliveryFragment.DefectFragmentTag);
			// The tag lookup keeps a second fragment from being added when the FragmentManager
			// already holds one under this tag.
			if (fragment == null)
			{
				fragment = new DefectDeliveryFragment();
				var t = this.FragmentManager.BeginTransaction();
				t.Add(Android.Resource.Id.Content, fragment, DefectDeliveryFragment.DefectFragmentTag);
				t.Commit();
			}
		}

		public void EditTextDialogFinished(int dialogId, string targetKey, string text)
		{
			// Only dialog id 1 is handled, storing the text as checklist notes for the dialog's
			// target key; other ids are ignored.
			if (dialogId == 1)
			{
				controller.SetChecklistNotes(targetKey, text);
			}
		}
	}
}

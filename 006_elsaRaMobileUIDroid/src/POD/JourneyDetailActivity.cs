/*
 * Hosts the journey detail screen. OnCreate gets a JourneyDetailController from the task fragment
 * or creates one, subscribes to its events and adds a JourneyDetailFragment, which receives the
 * controller in InitializeFragment. Each resume loads the journey named in the intent's Journey
 * extra, once, and then raises a form-state change. That change sets the activity title from the
 * state, and controller messages are shown in a dialog.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.Interfaces;
using System;

namespace elsaRa.Mobile.UI.Droid.POD
{
	[Activity(Label = "@string/Journey", WindowSoftInputMode = global::Android.Views.SoftInput.StateAlwaysHidden)]
	class JourneyDetailActivity : ActivityBase, IFragmentActivity
	{
		public const string JourneyKey = "Journey";
		private const string DetailFragmentTag = "DetailFragment";

		private JourneyDetailTaskFragment taskFragment;
		private JourneyDetailController controller;

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					Finish();
					return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		public override void OnBackPressed()
		{
			// Back resets the controller before finishing; the Home button finishes without
			// calling Reset.
			controller.Reset();
			Finish();
		}

		#region IFragmentActivity

		public void InitializeFragment(Fragment fragment)
		{
			var f = fragment as JourneyDetailFragment;
			if (f != null)
			{
				// If the controller is still null when this is called, GetController fetches or
				// creates it first, so Init never receives null.
				if (controller == null)
				{
					GetController();
				}
				f.Init(controller);
			}
		}

		#endregion

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			if (taskFragment == null)
 			taskFragment = TaskFragment.GetFragment<JourneyDetailTaskFragment>(FragmentManager, 
 			                                                                   JourneyDetailTaskFragment.FragmentTag);
			// A controller retained in the task fragment is reused; otherwise a new controller is
			// created.
			if (taskFragment.Controller == null)
			{
				GetController();
			}
			else
			{
				controller = taskFragment.Controller;
			}

			// Both handlers do their work through RunOnUiThread, so the title and dialog are
			// updated on the UI thread whichever thread raises the event.
			controller.FormStateChanged += controller_FormStateChanged;
			controller.ShowMessage += controller_ShowMessage;

			ActionBar.SetDisplayHomeAsUpEnabled(true);

			SetupFragment();
		}

		protected override void OnResume()
		{
			base.OnResume();

			CheckIntent();

			controller.RaiseFormStateChanged();
		}

		void controller_FormStateChanged (object sender, EventArgs e)
		{
			RunOnUiThread(() => 
			{
				Title = this.controller.State.Title;
			});
		}

		void controller_ShowMessage (object sender, ShowMessageEventArgs e)
		{
			RunOnUiThread(() => 
			{ 
				DialogHelper.ShowMessage(this, Title, e);
			});
		}

		private void CheckIntent()
		{
			string journeyNumber = Intent.GetStringExtra(JourneyKey);
			// The extra is removed before loading so that a later OnResume on the same intent does
			// not load the journey again; an empty or missing value loads nothing.
			if (!string.IsNullOrEmpty(journeyNumber))
			{
				Intent.RemoveExtra(JourneyKey);
				RunOnUiThread(()=>
				    {
						controller.LoadJourney(journeyNumber);
				    });
			}
		}

		private void SetupFragment()
		{
			Fragment fragment = this.FragmentManager.FindFragmentByTag(DetailFragmentTag);
			if (fragment == null)
			{
				fragment = new JourneyDetailFragment();
				var t = this.FragmentManager.BeginTransaction();
				t.Add(Android.Resource.Id.Content, fragment, DetailFragmentTag);
				t.Commit();
			}
		}

		/// <summary>
		/// Reuses the controller retained in the task fragment, or creates and initialises one and
		/// stores it on the task fragment for later re-creations.
		/// </summary>
		private void GetController()
		{
			// The task fragment is fetched here too, because this method can be called from
			// InitializeFragment while taskFragment is still null.
			if (taskFragment == null)
			{
				taskFragment = TaskFragment.GetFragment<JourneyDetailTaskFragment>(FragmentManager,
				                                                                   JourneyDetailTaskFragment.FragmentTag);
			}
			if (taskFragment.Controller != null)
			{
				controller = taskFragment.Controller;
				return;
			}
			controller = new JourneyDetailController(Session);
			controller.Initialize();
			taskFragment.Controller = controller;

			if (controller == null)
			{
				throw new ArgumentNullException("controller");
			}
		}
	}
}

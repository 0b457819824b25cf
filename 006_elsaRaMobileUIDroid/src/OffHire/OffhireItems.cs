/*
 * Hosts the item off-hire screen: it obtains a controller, shows the items fragment and ties the
 * controller to the activity lifecycle. The controller is stored on a task fragment, so on
 * recreation OnCreate reuses it instead of building and initializing a new one. The items fragment
 * is looked up by tag before a new one is added. OnResume starts the controller's worker thread
 * and OnPause saves its state, while back or home goes through an optional confirmation, then
 * resets the controller and finishes.
 */
using System;
using Android.OS;
using Android.Views;
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.Core.OffHire;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
	[Activity(Label = "@string/ItemOffhire", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
	class OffhireItems : ActivityBase
	{
		const string OffHireItemsFragmentTag = "OffHireItems";
		OffHireItemsFragment offHireItemsFragment;
		OffHireItemsTaskFragment offHireItemsTaskFragment;
		ItemOffHireController controller;

		public override void OnBackPressed()
		{
			// ConfirmExit decides whether leaving needs confirmation, and the caption's format
			// placeholder is filled with the screen title.
			if (controller.ConfirmExit())
			{
				string caption = Resources.GetString(Resource.String.offhireExitConfirmation);
				caption = String.Format(caption, Resources.GetString(Resource.String.ItemOffhire));
				DialogHelper.ShowAreYouSure(this, caption, delegate {
					this.CloseScreen();
				});
			}
			else
			{
				CloseScreen();
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The action bar's up button takes the same exit path as back.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				OnBackPressed();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			offHireItemsTaskFragment = TaskFragment.GetFragment<OffHireItemsTaskFragment>(FragmentManager, "OffHireItemsTaskFragment");
			ActionBar.SetDisplayHomeAsUpEnabled(true);

			// Only a newly built controller is initialized; a stored one is reused as it is, and
			// either branch leaves controller set before the code below.
			if (offHireItemsTaskFragment.Controller is null)
			{
				var packageGroupHelper = new Core.Helpers.PackageGroupHelper(Session);
				var controllerParameters = OffHireControllerParametersBuilder.BuildOffHireControllerParameters(Session);

				controller = new ItemOffHireController(Session, new ImageLoader(Session, this), packageGroupHelper, 
					controllerParameters);
            
				controller.Initialize();
				offHireItemsTaskFragment.Controller = controller;
			}
			else
			{
				controller = offHireItemsTaskFragment.Controller;
			}

			// The handler is attached on each creation and removed in OnDestroy, so the
			// controller, which can outlive this activity on the task fragment, does not keep a
			// handler on a destroyed activity.
			controller.PlaySound += controller_PlaySound;

			var f = new Android.Widget.FrameLayout(this);
			// The tag lookup avoids adding a second items fragment when the system has already
			// restored one.
			var fragment = FragmentManager.FindFragmentByTag(OffHireItemsFragmentTag);
			if (fragment != null)
			{
				offHireItemsFragment = (OffHireItemsFragment)fragment;
			}
			else
			{
				offHireItemsFragment = new OffHireItemsFragment();
				var ft = FragmentManager.BeginTransaction();
				ft.Add(Android.Resource.Id.Content, offHireItemsFragment, OffHireItemsFragmentTag);
				ft.Commit();
			}

			// Both a restored fragment and a new one receive the current controller.
			offHireItemsFragment.Initialize(controller);
		}

		protected override void OnPause()
		{
			base.OnPause();
			controller.SaveState();
			SoundPlayer.Release();
		}

		protected override void OnResume()
		{
			base.OnResume();
			controller.StartWorkerThread();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (!(controller is null))
			{
				controller.PlaySound -= controller_PlaySound;
			}
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
		}

		private void CloseScreen()
		{
			controller.Reset();
			Finish();
		}

		void controller_PlaySound(object sender, PlaySoundEventArgs e)
		{
			SoundPlayer.PlaySound(this, e.SoundType);
		}
	}
}

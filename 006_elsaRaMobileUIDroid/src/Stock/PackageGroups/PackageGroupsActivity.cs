/*
 * Runs the package groups screen around a single controller that is kept on a task fragment found
 * by tag, so a later instance of the activity reuses the existing controller instead of building a
 * new one. OnCreate gets or creates that controller, subscribes to its messages and adds the
 * content fragment. InitializeFragment then hands the same controller to the fragment.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.Stock;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.PackageGroups
{
	[Activity(Label = "@string/PackageGroups", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	class PackageGroupsActivity : ActivityBase, IFragmentActivity
	{
		private const string PackageGroupFragmentTag = "PackageGroup";
		
		PackageGroupsTaskFragment taskFragment;
		PackageGroupsController controller;

		
		#region event handlers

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
			// The screen closes only when RevertState returns true; otherwise the back press is
			// consumed and the activity stays open.
			if (controller.RevertState())
			{
				Finish();				
			}
		}

		#endregion


		#region public methods

		public void InitializeFragment(Fragment fragment)
		{
			// Fragments of any other type are ignored and receive no controller.
			if (fragment is PackageGroupsFragment)
			{
				((PackageGroupsFragment)fragment).Init(controller);
			}
		}

		#endregion


		#region protected methods

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			taskFragment = TaskFragment.GetFragment<PackageGroupsTaskFragment>(FragmentManager, "PackageGroupsTaskFragment");

			// A null controller means no earlier instance stored one, so a new one is created,
			// initialized and stored once.
			if (taskFragment.Controller == null)
			{
				controller = new PackageGroupsController(Session);
				controller.Initialize();
				taskFragment.Controller = controller;
			}
			else
			{
				controller = taskFragment.Controller;
			}

			// This subscription is paired with the removal in OnDestroy, so a reused controller
			// does not call back into a destroyed activity.
			controller.ShowMessage += controller_ShowMessage;

			ActionBar.SetDisplayHomeAsUpEnabled(true);
			
			SetupFragment();
		}

		protected override void OnResume()
		{
			base.OnResume();

			// Raising the form state on each resume lets listeners redraw from the controller's
			// current state.
			controller.RaiseFormStateChanged();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (controller != null)
			{
				controller.ShowMessage -= controller_ShowMessage;
			}
		}

		#endregion


		#region private methods

		private void SetupFragment()
		{
			var fragment = FragmentManager.FindFragmentByTag(PackageGroupFragmentTag);

			// The tag lookup keeps the fragment from being added a second time when the fragment
			// manager already holds it.
			if (fragment == null)
			{
				fragment = new PackageGroupsFragment();
				var transaction = FragmentManager.BeginTransaction();
				transaction.Add(Android.Resource.Id.Content, fragment, PackageGroupFragmentTag);
				transaction.Commit();
			}
		}

		void controller_ShowMessage(object sender, ShowMessageEventArgs e)
		{
			// The dialog is shown through RunOnUiThread because the event may be raised from
			// another thread.
			RunOnUiThread(() => DialogHelper.ShowMessage(this, e.Title, e));
		}

		#endregion
	}

}

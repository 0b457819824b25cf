/*
 * Lists the tests on a job item and lets the user add one by test code or delete one. The search
 * box is bound two-way to the controller's TestCode, and the search button passes the search to a
 * JobItemTaskFragment found by tag, with a callback that warns when the code is already in use.
 * Rows reuse the RowJobItemTest layout but show only the test code and title. Deleting a test goes
 * through a long-press context menu and a confirmation dialog.
 */
using System;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Android.Views;
using Android.Content;
using Android.Widget;
using static elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem.JobItemViewModel;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.JobItem
{
	class JobItemTestFragment : MVVMListFragmentBase<JobItemController>
	{
		public TextView TestSearchTextView { get; private set; }

		public ImageButton TestSearchButton { get; private set; }

		public override int ViewId => Resource.Layout.ActivityJobCreationJobItemTests;

		protected override void SetUpControls()
		{
			RegisterForContextMenu(ListView);

			TestSearchTextView = view.FindViewById<TextView>(Resource.Id.textSearchTestCode);
			// Two-way binding keeps the typed text and controller.TestCode in step; the binding is
			// stored in the bindings collection.
			bindings.Add(this.SetBinding(() => TestSearchTextView.Text, () => controller.TestCode, GalaSoft.MvvmLight.Helpers.BindingMode.TwoWay));

			// The task fragment is looked up once here and captured by the click handler, so every
			// search goes to this same instance.
			JobItemTaskFragment taskFragment = TaskFragment.GetFragment<JobItemTaskFragment>(FragmentManager, "JobItemTaskFragment");

			TestSearchButton = view.FindViewById<ImageButton>(Resource.Id.btnTestCodeSearch);
			TestSearchButton.Click += (sender, args) =>
			{
				// ShowDuplicateWarning is passed as a callback for the case where the entered code
				// already exists.
				taskFragment.SearchForTest(ShowDuplicateWarning);
			};

			// Bind list items after sub controllers are initialised
			ListAdapter = controller.Tests.GetAdapter(GetAdapter);
		}

		private View GetAdapter(int position, TestDetails item, View view)
		{
			if (view == null)
			{
				view = Activity.LayoutInflater.Inflate(Resource.Layout.RowJobItemTest, null);
			}

			view.FindViewById<TextView>(Resource.Id.testCodeTextView).Text = item.TestCode;
			view.FindViewById<TextView>(Resource.Id.textDetails).Text = item.Title;
			// The shared row layout has a second detail line; tests do not use it, so it is
			// hidden.
			view.FindViewById<TextView>(Resource.Id.textDetails2).Visibility = ViewStates.Gone;

			return view;
		}

		private void ShowDuplicateWarning()
		{
			DialogHelper.ShowWarning(Activity, Resource.String.WarningTestCodeAlreadyInUse, Resource.String.AlreadyInUse);
		}

		#region Context Menus Handlers
		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			Activity.MenuInflater.Inflate(Resource.Menu.ContextMenuJobItemTests, menu);
			menu.FindItem(Resource.Id.menuItemDelete).SetEnabled(true);
		}

		public override bool OnContextItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.menuItemDelete)
			{
				var menuInfo = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
				DialogHelper.ShowAreYouSure(Activity, Resources.GetString(Resource.String.DeleteTest),
					(sender, args) =>
					{
						var position = menuInfo.Position;
						// The row position indexes controller.Tests directly, so list order and
						// collection order must match.
						var selectedItem = controller.Tests[position];
						controller.RemoveTest(selectedItem);
					});
				return true;
			}

			return base.OnContextItemSelected(item);
		}
		#endregion
	}
}

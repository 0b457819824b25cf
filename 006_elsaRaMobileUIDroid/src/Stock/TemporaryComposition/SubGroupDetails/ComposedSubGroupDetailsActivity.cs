/*
 * Hosts one fragment on a ComposedSubGroupDetailsController built for the group code passed in the
 * starting intent. The base class takes the fragment tag, the fragment constructor, the task
 * fragment and the controller builder from the overrides here. A newly built controller has its
 * ShowMessage event hooked to a warning dialog. An item assembly that returns Ok hands the new
 * item's value to the controller.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.SubGroupDetails
{
	/// <summary>
	/// Hosts the details of one composed group; an item assembled from here is added to its list.
	/// </summary>
	[Activity(Label = "@string/ComposedGroups", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
	class ComposedSubGroupDetailsActivity : MVVMSingleFragmentActivityBase<ComposedSubGroupDetailsController>
	{
		/// <summary>
		/// Reuses the assembly activity's key, so the same extra name carries the group code to
		/// both screens.
		/// </summary>
		public const string GroupCodeKey = ComposedItemAssemblyActivity.GroupCodeKey;

		protected override string FragmentTag => nameof(ComposedSubGroupDetailsFragment);

		protected override Func<Fragment> FragmentConstructor => () => new ComposedSubGroupDetailsFragment();

		protected override ComposedSubGroupDetailsController BuildNewController()
		{
			// The group code comes from the starting intent; if the extra is missing the value is
			// null.
			var controller = new ComposedSubGroupDetailsController(Session, Intent.GetStringExtra(GroupCodeKey));
			controller.ShowMessage += Controller_ShowMessage;
			return controller;
		}

		protected override TypedTaskFragment<ComposedSubGroupDetailsController> GetTaskFragment()
			=> TaskFragment.GetFragment<ComposedSubGroupDetailsTaskFragment>(FragmentManager, nameof(ComposedSubGroupDetailsTaskFragment));

		/// <summary>
		/// Every message, whatever its type, shows the same offline warning under the disassembly
		/// title.
		/// </summary>
		private void Controller_ShowMessage(object sender, ShowMessageEnumEventArgs<ComposedSubGroupDetailsController.MessageType> e)
		{
			RunOnUiThread(() => DialogHelper.ShowWarning(this, Resource.String.Disassembly, Resource.String.OfflineNotificationText));
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// Only an Ok result for the assemble request is handed to the controller; the base
			// class still receives every result.
			if (requestCode == ComposedSubGroupDetailsFragment.AssembleItemResultCode && resultCode == Result.Ok)
			{
				controller.HandleNewComposedItem(data.GetStringExtra(ComposedItemAssemblyActivity.ComposedItemKey));
			}

			base.OnActivityResult(requestCode, resultCode, data);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// The handler is detached only when a controller exists.
			if (controller != null)
				controller.ShowMessage -= Controller_ShowMessage;
		}
	}
}

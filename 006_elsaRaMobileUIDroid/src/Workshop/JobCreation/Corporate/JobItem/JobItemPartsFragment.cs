/*
 * Lists the parts attached to a job item and lets the user add parts, add the default parts or
 * delete a part. Adding opens AddItemActivity with a preview WorksOrder and the parent item's
 * identifiers. When that activity returns, the parts are reloaded from the controller and the list
 * adapter is rebuilt. Deletion goes through a long-press context menu and a confirmation dialog
 * before the controller removes the part. All list data lives in the JobItemController, which this
 * fragment only displays and calls.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobWizard.AddItem;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.JobItem
{
	internal class JobItemPartsFragment : MVVMListFragmentBase<JobItemController>
	{

		#region UI Components

		public Button BtnAdd { get; private set; }
		public Button BtnAddDefaultParts { get; private set; }

		#endregion

		/// <summary>
		/// Request code for AddItemActivity; OnActivityResult matches on it to know when to reload
		/// parts.
		/// </summary>
		private const int RequestCodeAddItem = 1;
		private const int RequestCodePartsQuantity = 2;

		public override int ViewId => Resource.Layout.ActivityJobCreationJobItemParts;

		protected override void SetUpControls()
		{
			// Registering the list makes a long press open the context menu defined in
			// OnCreateContextMenu.
			RegisterForContextMenu(ListView);

			BtnAdd = view.FindViewById<Button>(Resource.Id.btnAdd);
			BtnAdd.Click += OpenAddItemActivity;
			
			BtnAddDefaultParts = view.FindViewById<Button>(Resource.Id.btnAddDefaultParts);
			// Default parts come from the controller; this handler does not refresh the adapter
			// itself.
			BtnAddDefaultParts.Click += (sender, args) => controller.GetDefaultParts();
			
			// Items with no job required aren't meant to have parts, so hide this button in that case
			if (controller.GetJobItemType() == WorksOrderItem.TypeEnum.NoJobRequired)
			{
				BtnAddDefaultParts.Visibility = ViewStates.Gone;
			}

			// Bind list items after sub controllers are initialised
			ListAdapter = controller.JobItemParts.GetAdapter(GetAdapter);
		}

		private void OpenAddItemActivity(object sender, EventArgs e)
		{
			// The add screen receives only a new WorksOrder whose status is Preview, not the job
			// being created, along with the parent record id and item number.
			var jobArgs = JsonConvert.SerializeObject(new WorksOrder { Status = WorksOrder.StatusEnum.Preview });

			var activity = new Intent(Activity, typeof(AddItemActivity));
			activity.PutExtra("JobJsonKey", jobArgs);
			activity.PutExtra("ParentRecId", controller.JobItemRecId());
			activity.PutExtra("ItemNumber", controller.JobItemNumber());
			// FromCreation is true here to mark that the add screen is opened from job creation.
			activity.PutExtra("FromCreation", true);

			StartActivityForResult(activity, RequestCodeAddItem);
		}

		public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// The parts are reloaded whatever the result code, so a cancelled add still refreshes
			// the list.
			if (requestCode == RequestCodeAddItem)
			{
				controller.LoadParts();
				// A new adapter is bound after reloading so the list reflects the reloaded
				// JobItemParts collection.
				ListAdapter = controller.JobItemParts.GetAdapter(GetAdapter);
			}
			else
			{
				base.OnActivityResult(requestCode, resultCode, data);
			}
		}

		/// <summary>
		/// The adapter converts the items of the bound list so that they populate as indicated in the layout xml
		/// </summary>
		private View GetAdapter(int position, JobWizardFormStateAllocation item, View view)
		{
			
			if (view == null)
			{
				// Inflation happens only when there is no recycled row to reuse; all three text
				// fields are set either way.
				view = Activity.LayoutInflater.Inflate(Resource.Layout.RowJobCreationJobItemParts, null);
			}
			
			view.FindViewById<TextView>(Resource.Id.textDescription).Text = item.GetDescription();
			view.FindViewById<TextView>(Resource.Id.textDetails).Text = CommonStringLocator.GetDetails(item);
			view.FindViewById<TextView>(Resource.Id.partsQuantity).Text = item.Quantity.ToString();
			return view;
		}

		#region Context Menus Handlers
		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			Activity.MenuInflater.Inflate(Resource.Menu.ContextMenuJobItemParts, menu);
			// Delete is enabled for every part; this menu has no per-item condition.
			menu.FindItem(Resource.Id.menuItemDelete).SetEnabled(true);
		}

		public override bool OnContextItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.menuItemDelete)
			{
				// The menu info is read now and the position is used only when the user confirms
				// the dialog.
				var menuInfo = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
				DialogHelper.ShowAreYouSure(Activity, Resources.GetString(Resource.String.DeleteOperationItem),
					(sender, args) =>
					{
						var position = menuInfo.Position;
						// The position is the row index in the list, so it must match the index in
						// controller.JobItemParts.
						var selectedItem = controller.JobItemParts[position];
						controller.RemovePart(selectedItem);
					});
				return true;
			}

			// Items other than delete fall back to the default handling.
			return base.OnContextItemSelected(item);
		}
		#endregion
	}
}

/*
 * Runs the package groups screen on a PackageGroupsController that the host activity supplies
 * through Init. The form is driven by the controller's state. The mode spinner is enabled only
 * before SearchForItem, and the new group panel and group search each show in their own state.
 * From SearchForItem on, the group's items list shows, with the quantity editor in EditItem.
 * Buttons copy the typed values into controller state and then call the controller; its
 * FormStateChanged event makes RefreshValues redraw visibility, texts and the list. Two scanners
 * and the advanced item search return through OnActivityResult, and the controller state is saved
 * on each pause.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Core.Stock;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;
using UIS = elsaRa.Mobile.UI.Droid.Search.SearchItem;

namespace elsaRa.Mobile.UI.Droid.Stock.PackageGroups
{
	/// <summary>
	/// The package groups screen: new or existing group, then the group's items; an item found is
	/// added with a quantity, a row tapped is removed from the group.
	/// </summary>
	class PackageGroupsFragment : SearchFragmentBase<UIS>
	{
		const int BarcodeRequestCode = 1;
		const int AdvancedSearchRequestCode = 2;
		/// <summary>
		/// One request code per caller: 1 is the item scanner, 2 the advanced item search and 3 the
		/// group scanner; OnActivityResult switches on them.
		/// </summary>
		const int GroupBarcodeRequestCode = 3;

		PackageGroupsController controller;
		Spinner spnMode;
		View layNewGroup;
		EditText txtNewGroup;
		CheckBox chkPermanent;
		EditText txtLocation;
		SearchPackageGroup serGroup;
		View layItems;
		TextView lblGroup;
		View layEditItem;
		TextView lblItem;
		EditText txtQuantity;
		ListView lstItems;
		/// <summary>
		/// Created in Init from controller.GetItems() and refilled by RefreshValues on every state
		/// change.
		/// </summary>
		ItemsAdapter adapter;

		public void Init(PackageGroupsController controller)
		{
			// Controller events are added only for a new controller, so a repeated Init does not
			// subscribe twice; the controls below are set up on every call.
			if (this.controller != controller)
			{
				this.controller = controller;
				this.controller.FormStateChanged += controller_FormStateChanged;
				this.controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
			}

			serItem.Initialize(controller);
			serItem.BtnBarcode.SetupScanner(this, BarcodeRequestCode);
			serGroup.Initialize(controller);
			serGroup.BtnBarcode.SetupScanner(this, GroupBarcodeRequestCode);
			// The spinner entries come from GetModeDescriptions, and State.Mode is used directly
			// as a spinner position, so a mode number and its description share an index.
			spnMode.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, controller.GetModeDescriptions());
			spnMode.SetSelection(controller.State.Mode);
			// The handler is attached after SetSelection, so the selection event for the current
			// mode reaches spnMode_ItemSelected with e.Position equal to State.Mode and is ignored
			// there.
			spnMode.ItemSelected += spnMode_ItemSelected;
			adapter = new ItemsAdapter(Activity, controller.GetItems());
			lstItems.Adapter = adapter;
			RefreshValues();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.PackageGroups, container, false);
			spnMode = view.FindViewById<Spinner>(Resource.Id.spnPackageGroupMode);
			layNewGroup = view.FindViewById(Resource.Id.layNewGroup);
			txtNewGroup = view.FindViewById<EditText>(Resource.Id.txtNewGroup);
			chkPermanent = view.FindViewById<CheckBox>(Resource.Id.chkPermanent);
			txtLocation = view.FindViewById<EditText>(Resource.Id.txtGroupLocation);
			serGroup = view.FindViewById<SearchPackageGroup>(Resource.Id.serPackageGroup);
			layItems = view.FindViewById(Resource.Id.layGroupItems);
			lblGroup = view.FindViewById<TextView>(Resource.Id.lblPackageGroup);
			// serItem is the inherited search field; Init uses it, so OnCreateView has to run
			// first.
			serItem = view.FindViewById<UIS>(Resource.Id.serPackageGroupItem);
			layEditItem = view.FindViewById(Resource.Id.layEditGroupItem);
			lblItem = view.FindViewById<TextView>(Resource.Id.lblPackageGroupItem);
			txtQuantity = view.FindViewById<EditText>(Resource.Id.txtGroupItemQuantity);
			lstItems = view.FindViewById<ListView>(Resource.Id.lstPackageGroupItems);
			view.FindViewById<Button>(Resource.Id.btnSaveGroup).Click += btnSaveGroup_Click;
			view.FindViewById<Button>(Resource.Id.btnSaveGroupItem).Click += btnSaveItem_Click;
			lstItems.ItemClick += lstItems_ItemClick;
			return view;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			(Activity as Interfaces.IFragmentActivity)?.InitializeFragment(this);
		}

		public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			switch (requestCode)
			{
				case BarcodeRequestCode:
					serItem.BtnBarcode.HandleBarcode(resultCode, data);
					return;
				case GroupBarcodeRequestCode:
					serGroup.BtnBarcode.HandleBarcode(resultCode, data);
					return;
				case AdvancedSearchRequestCode:
					// Only an Ok result starts an item search with the returned "Result" value.
					if (resultCode == Result.Ok)
					{
						serItem.Search(data.GetStringExtra("Result"), true);
					}
					return;
			}

			// Request codes not listed above go to the base class.
			base.OnActivityResult(requestCode, resultCode, data);
		}

		public override void OnPause()
		{
			base.OnPause();
			// The controller state is saved on every pause; controller is null if Init has not run
			// yet.
			controller?.SaveState();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			if (controller != null)
			{
				controller.FormStateChanged -= controller_FormStateChanged;
				controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
			}
		}

		void spnMode_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// A mode change is taken only while the state is before SearchForItem and the position
			// differs from the current mode, so choosing the same mode again does nothing.
			if (controller.State.State < PackageGroupsFormState.StateEnum.SearchForItem && e.Position != controller.State.Mode)
			{
				controller.SetMode(e.Position);
			}
		}

		void btnSaveGroup_Click(object sender, EventArgs e)
		{
			// Texts are trimmed; a null location becomes empty, while a null group name is passed
			// on as null.
			controller.State.NewGroup = txtNewGroup.Text?.Trim();
			controller.State.Permanent = chkPermanent.Checked;
			controller.State.Location = txtLocation.Text?.Trim() ?? string.Empty;
			controller.SaveNewGroup();
		}

		void btnSaveItem_Click(object sender, EventArgs e)
		{
			// The quantity is passed as raw text; the controller does any parsing.
			controller.State.Quantity = txtQuantity.Text;

			// A unique item already in another group is moved only when the user agrees.
			if (controller.CheckChangeGroup())
			{
				DialogHelper.ShowYesNo(Activity, Resources.GetString(Resource.String.PackageGroups),
					string.Format(Resources.GetString(Resource.String.ItemInAnotherPackageGroup), controller.State.Item.ItemNo, controller.State.Item.PackageGroup),
					() => controller.SaveItem(), () => { });
				return;
			}

			// When the item belongs to no other group, it is saved at once without asking.
			controller.SaveItem();
		}

		void lstItems_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The row's item is captured now, so a Yes removes that same item even if the list is
			// redrawn before the answer.
			var item = adapter[e.Position];
			DialogHelper.ShowYesNo(Activity, Resources.GetString(Resource.String.PackageGroups),
				string.Format(Resources.GetString(Resource.String.RemoveFromPackageGroup), item.ItemNo, item.Code),
				() => controller.RemoveItem(item), () => { });
		}

		void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
		{
			StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
		}

		void controller_FormStateChanged(object sender, EventArgs e)
		{
			// Redraws on the UI thread; the update is dropped when the fragment has no activity.
			Activity?.RunOnUiThread(RefreshValues);
		}

		void RefreshValues()
		{
			// spnMode stands for all the views, which are null before OnCreateView.
			if (controller == null || spnMode == null)
			{
				return;
			}

			var state = controller.State;
			spnMode.Enabled = state.State < PackageGroupsFormState.StateEnum.SearchForItem;
			layNewGroup.Visibility = state.State == PackageGroupsFormState.StateEnum.NewGroup ? ViewStates.Visible : ViewStates.Gone;
			serGroup.Visibility = state.State == PackageGroupsFormState.StateEnum.SearchForGroup ? ViewStates.Visible : ViewStates.Gone;
			// The >= test keeps the items area visible in SearchForItem and in every state after
			// it in the enum.
			layItems.Visibility = state.State >= PackageGroupsFormState.StateEnum.SearchForItem ? ViewStates.Visible : ViewStates.Gone;
			layEditItem.Visibility = state.State == PackageGroupsFormState.StateEnum.EditItem ? ViewStates.Visible : ViewStates.Gone;
			serGroup.Text = state.GroupSearchText;
			lblGroup.Text = state.GroupCode;
			serItem.Text = state.ItemSearchText ?? string.Empty;
			// Example: item 1001 described as Pallet shows as "1001 - Pallet"; the label is blank
			// when no item is chosen.
			lblItem.Text = state.Item == null ? string.Empty : $"{state.Item.ItemNo} - {state.Item.Description}";
			txtQuantity.Text = state.Quantity ?? string.Empty;
			// The list is refilled from the controller on every state change, so additions and
			// removals show without any other call.
			adapter.UpdateItems(controller.GetItems());
		}

		/// <summary>
		/// Each row shows the item number and description, then the quantity in the current
		/// culture, then the group code.
		/// </summary>
		class ItemsAdapter : ModelAdapter<PackageGroupItem>
		{
			public ItemsAdapter(Activity context, List<PackageGroupItem> items) : base(context, items)
			{
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				var item = this[position];
				var view = GetLayout(convertView, Resource.Layout.listitem_twoline);
				view.FindViewById<TextView>(Resource.Id.Text1).Text = $"{item.ItemNo} - {item.ItemDesc}";
				view.FindViewById<TextView>(Resource.Id.Text2).Text = item.Quantity.ToString(CultureInfo.CurrentCulture);
				view.FindViewById<TextView>(Resource.Id.Text3).Text = item.GrpCode;
				return view;
			}
		}
	}
}

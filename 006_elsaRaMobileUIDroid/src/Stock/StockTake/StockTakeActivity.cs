/*
 * Runs the stock take in the activity itself, on a controller kept by StockTakeTaskFragment. The
 * controller is built once, as corporate or office according to the session. Before items are
 * loaded only the depot spinner is usable. Get items sets the depot from the spinner and asks the
 * task fragment to refresh, and once the state is ItemsLoaded the item box and list are enabled. A
 * found or tapped item becomes countItem, which keeps the count panel open until its count is
 * saved. Saving checks for uncounted items, then commits, resets and saves the state, and closes
 * the screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeControllers;
using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeState;
using elsaRa.Mobile.Core.Stock.StockTake;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.StockTake
{
	/// <summary>
	/// The stock take: choose a depot and get its items, count each item found by number or
	/// barcode, then save the counts.
	/// </summary>
	[Activity(Label = "@string/StockTake", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	class StockTakeActivity : ActivityBase
	{
		StockTakeTaskFragment taskFragment;
		/// <summary>
		/// The same object as taskFragment.Controller, held here so that OnDestroy can unsubscribe
		/// from it.
		/// </summary>
		StockTakeControllerBase controller;
		/// <summary>
		/// The item whose count is being edited; while it is null the count panel is hidden.
		/// </summary>
		StockTakeFormStateItem countItem;
		Spinner spnDepot;
		EditText txtItem;
		View layCount;
		TextView lblCountItem;
		EditText txtCount;
		CheckBox chkShowCounted;
		ItemsAdapter adapter;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			if (Session == null)
			{
				return;
			}

			SetContentView(Resource.Layout.StockTake);
			taskFragment = TaskFragment.GetFragment<StockTakeTaskFragment>(FragmentManager, StockTakeTaskFragment.FragmentTag);
			if (taskFragment.Controller == null)
			{
				// Both kinds of controller get their own helper and text manager, built from the
				// same session.
				taskFragment.Controller = Session.IsCorporate
					? (StockTakeControllerBase)new StockTakeControllerCorporate(Session, new StockTakeHelper(Session), new StockTakeTextManager())
					: new StockTakeControllerOffice(Session, new StockTakeHelper(Session), new StockTakeTextManager());
				taskFragment.Controller.Initialize();
			}

			// Subscribed on every creation and detached in OnDestroy, so the kept controller does
			// not keep calling into a destroyed activity.
			controller = taskFragment.Controller;
			controller.FormStateChanged += controller_FormStateChanged;

			spnDepot = FindViewById<Spinner>(Resource.Id.spnStockTakeDepot);
			txtItem = FindViewById<EditText>(Resource.Id.txtStockTakeItem);
			layCount = FindViewById(Resource.Id.layStockTakeCount);
			lblCountItem = FindViewById<TextView>(Resource.Id.lblStockTakeCountItem);
			txtCount = FindViewById<EditText>(Resource.Id.txtStockTakeCount);
			chkShowCounted = FindViewById<CheckBox>(Resource.Id.chkShowCounted);
			var lstItems = FindViewById<ListView>(Resource.Id.lstStockTakeItems);

			var depots = controller.GetDepotList();
			// Depots are listed in key order, so a spinner position is an index into that order
			// rather than a key; SetSelection here and SetDepot later both use positions.
			spnDepot.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, depots.OrderBy(x => x.Key).Select(x => x.Value).ToList());
			spnDepot.SetSelection(controller.CurrentDepotId);

			FindViewById<Button>(Resource.Id.btnStockTakeGetItems).Click += btnGetItems_Click;
			// Find trims the typed text and looks it up as either a barcode or an item number.
			FindViewById<Button>(Resource.Id.btnStockTakeFind).Click += (sender, e) => FindItem(txtItem.Text?.Trim());
			FindViewById<Button>(Resource.Id.btnStockTakeSaveCount).Click += btnSaveCount_Click;
			FindViewById<Button>(Resource.Id.btnStockTakeSave).Click += btnSave_Click;
			// Checking the box calls ShowCounted and unchecking it calls HideCounted.
			chkShowCounted.CheckedChange += (sender, e) =>
			{
				if (e.IsChecked) controller.ShowCounted(); else controller.HideCounted();
			};

			adapter = new ItemsAdapter(this, controller.GetVisibleItems());
			lstItems.Adapter = adapter;
			// A tapped row opens the count panel for that item, the same way Find does.
			lstItems.ItemClick += (sender, e) => ShowCount(adapter[e.Position]);
			RefreshValues();
		}

		protected override void OnPause()
		{
			base.OnPause();
			// The state is saved on every pause; controller is null when there was no session.
			controller?.SaveState();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (controller != null)
			{
				controller.FormStateChanged -= controller_FormStateChanged;
			}
		}

		void btnGetItems_Click(object sender, EventArgs e)
		{
			// The spinner position is passed as the depot choice before the task fragment
			// refreshes the items.
			controller.SetDepot(spnDepot.SelectedItemPosition);
			taskFragment.RefreshItems();
		}

		void FindItem(string code)
		{
			var item = controller.GetItemFromBarcodeOrNumber(code);
			if (item == null)
			{
				// Example: an unknown code "ABC" shows the not-found text with "ABC" placed into
				// it.
				DialogHelper.ShowWarning(this, GetString(Resource.String.StockTake), string.Format(GetString(Resource.String.StockTakeItemNotFound), code));
				return;
			}

			ShowCount(item);
		}

		void ShowCount(StockTakeFormStateItem item)
		{
			countItem = item;
			// The count box starts at the item's current total count.
			txtCount.Text = item.TotalCount.ToString(CultureInfo.CurrentCulture);
			RefreshValues();
		}

		void btnSaveCount_Click(object sender, EventArgs e)
		{
			// Float style accepts a sign, a decimal point and an exponent but no group separators;
			// a blank box fails and shows the warning.
			if (!double.TryParse(txtCount.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var count))
			{
				DialogHelper.ShowWarning(this, GetString(Resource.String.StockTake), GetString(Resource.String.StockTakeCountRequired));
				return;
			}

			// Three parallel lists with one entry each: empty strings in the first two and the
			// typed count in the third.
			controller.UpdateItem(countItem.Key, new List<string> { string.Empty }, new List<string> { string.Empty }, new List<double> { count });
			// Clearing countItem hides the count panel on the next redraw.
			countItem = null;
			txtItem.Text = string.Empty;
			// Applies ShowCounted or HideCounted again to match the checkbox after the update.
			if (chkShowCounted.Checked) controller.ShowCounted(); else controller.HideCounted();
		}

		void btnSave_Click(object sender, EventArgs e)
		{
			// PrepareSave reports whether every item is counted; if all are, the save goes ahead
			// without asking.
			var validation = controller.PrepareSave();
			if (validation.AreAllItemsCounted)
			{
				Save(validation);
				return;
			}

			// Items not counted are saved as counted zero only when the user agrees.
			DialogHelper.ShowYesNo(this, GetString(Resource.String.StockTake), GetString(Resource.String.StockTakeCountUncounted), () =>
			{
				validation.CountUncountedItems();
				Save(validation);
			}, () => { });
		}

		void Save(StockTakeControllerBase.ValidationResults validation)
		{
			// Commit comes first, then the reset; saving after the reset means the reset state is
			// the one stored.
			validation.CommitSaveTransaction();
			controller.ResetState();
			controller.SaveState();
			Finish();
		}

		void controller_FormStateChanged(object sender, EventArgs e)
		{
			RunOnUiThread(RefreshValues);
		}

		void RefreshValues()
		{
			// Only ItemsLoaded enables the item box and locks the depot spinner; every other state
			// does the reverse.
			bool loaded = controller.State.State == StockTakeFormState.StateEnum.ItemsLoaded;
			spnDepot.Enabled = !loaded;
			txtItem.Enabled = loaded;
			layCount.Visibility = countItem != null ? ViewStates.Visible : ViewStates.Gone;
			lblCountItem.Text = countItem == null ? string.Empty : $"{countItem.ItemNo} - {countItem.Description}";
			// Outside ItemsLoaded the list is emptied instead of being asked of the controller.
			adapter.UpdateItems(loaded ? controller.GetVisibleItems() : new List<StockTakeFormStateItem>());
		}

		class ItemsAdapter : ModelAdapter<StockTakeFormStateItem>
		{
			public ItemsAdapter(Activity context, List<StockTakeFormStateItem> items) : base(context, items)
			{
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				var item = this[position];
				var view = GetLayout(convertView, Resource.Layout.listitem_twoline);
				view.FindViewById<TextView>(Resource.Id.Text1).Text = $"{item.ItemNo} - {item.Description}";
				view.FindViewById<TextView>(Resource.Id.Text2).Text = $"{item.TypeName} {item.Location}";
				// Example: a counted row with a total of 12 shows the Counted text followed by
				// "12"; for an uncounted row this line stays blank.
				view.FindViewById<TextView>(Resource.Id.Text3).Text = item.Counted
					? $"{cdt.GetString(Resource.String.Counted)} {item.TotalCount.ToString(CultureInfo.CurrentCulture)}"
					: string.Empty;
				return view;
			}
		}
	}
}

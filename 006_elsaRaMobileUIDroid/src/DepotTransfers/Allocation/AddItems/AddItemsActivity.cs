/*
 * Screen for choosing one stock item and a quantity to add to a depot transfer allocation. The
 * activity keeps its AddItemController in a task fragment found by tag, subscribes to the
 * controller's events in OnCreate and removes them in OnDestroy. Input comes from the search
 * control or a barcode scan and goes into the controller. Saving validates the item and, when
 * valid, returns it as JSON in the result Intent under NewItemKey. Service-due warnings are shown
 * in a separate ServiceDueActivity, whose answer is fed back into the controller.
 */
namespace elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation.AddItems
{
	using System;
	using System.Linq;

	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Views;
	using Android.Widget;

	using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AddItems;
	using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
	using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
	using elsaRa.Mobile.CommonData.Enums;
	using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
	using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
	using elsaRa.Mobile.UI.Droid.NfcSupport;
	using elsaRa.Mobile.UI.Droid.Search;
	using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
	using elsaRa.Mobile.UI.Droid.ServiceModule.ServiceDue;
	using elsaRa.Mobile.UI.Droid.Support;
	using elsaRa.Mobile.UI.Droid.Utilities;

	using Newtonsoft.Json;
	using AllocateItemToGroup = elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AllocateItemToGroup;

	/// <summary>
	/// Finishes with Result.Ok and the item under NewItemKey on a valid save. It finishes with
	/// Result.Canceled when the user backs out or the service-due flow does not return a list.
	/// </summary>
	[Activity(Label = "Add Items")]
	internal class AddItemsActivity : SearchActivityBase
	{
		#region Declarations

		private AddItemController controller;
		private AddItemsTaskFragment taskFragment;
		private ServiceWarningManager serviceWarningManager;

		private Button btnMinus;
		private EditText txtQuantity;
		private Button btnPlus;
		private Button btnSave;
		private TextView lblItemDesc;
		
		/// <summary>
		/// Request codes route OnActivityResult: 1 is the barcode scan, 2 the advanced item search,
		/// 3 the service-due warning screen.
		/// </summary>
		private const int BarcodeRequestCode = 1;
		private const int AdvancedSearchRequestCode = 2;
		private const int CountryLevelServiceDueWarning = 3;

		/// <summary>
		/// TransNoKey, SDateKey and AllowServRepKey are read from the starting Intent; NewItemKey
		/// is written to the result Intent.
		/// </summary>
		public const string NewItemKey = "NewItemKey";
		public const string TransNoKey = "TransNoKey";
		public const string SDateKey = "SDateKey";
		public const string AllowServRepKey = "AllowServRepKey";
		/// <summary>
		/// Read from the starting Intent, 0 when absent, and passed to item validation and to
		/// service-due processing.
		/// </summary>
		private int allowServRep;

		#endregion

		#region Overrides

		#region Life-time events

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			this.SetContentView(Resource.Layout.DepotTransferAddItem);

			// A controller already stored on the task fragment is reused, so a recreated activity
			// keeps the same controller and its state. Only when none is stored is a new one built
			// and its saved state loaded with GetState.
			this.taskFragment = TaskFragment.GetFragment<AddItemsTaskFragment>(this.FragmentManager, AddItemsTaskFragment.FragmentTag);
			if (this.taskFragment.Controller == null)
			{
                var serviceDueHelper = new ServiceDueHelper(this.Session);
				this.controller = new AddItemController(this.Session, serviceDueHelper);
				this.controller.GetState();
				this.taskFragment.Controller = this.controller;
			}
			else
			{
				this.controller = this.taskFragment.Controller;
			}

			// The transfer number and start date come from the starting Intent and overwrite
			// controller state on every OnCreate, even when the controller was reused.
			this.controller.State.TransNo = this.Intent.GetStringExtra(TransNoKey);
			DateTime date = DateTime.Now;
			DateTime.TryParse(this.Intent.GetStringExtra(SDateKey), out date);

			this.controller.State.StartDate = date;

			// The reload comes after TransNo and StartDate are assigned, so it runs with this
			// Intent's values in state.
			this.controller.ReloadDataFromLocalDatabase();
			// Each handler added here has a matching removal in OnDestroy. A handler added without
			// one would keep this activity reachable from the reused controller.
			this.controller.FormStateChanged += this.controller_FormStateChanged;
			this.controller.ShowAdvancedSearchItem += this.controller_ShowAdvancedSearchItem;
			this.controller.ItemSearchCompleted += this.controller_ItemSearchCompleted;
			this.controller.CountryLevelServiceDueWarning += this.controller_ProcessCountryLevelServiceDueWarnings;
			this.controller.SaveItem += controller_ProcessSave;
			this.controller.AbandonItem += controller_AbandonItem;

			// The warning manager is created before the subscription below, because the handler is
			// a method on it.
			this.serviceWarningManager = new ServiceWarningManager(this, this.Session);
			this.controller.BookCountryLevelIntoService += this.serviceWarningManager.Controller_BookCountryLevelIntoService;

			this.ActionBar.SetDisplayHomeAsUpEnabled(true);

			// Controls are looked up only after the controller exists, because the search control
			// is initialized with it.
			this.SetupControls();

			this.allowServRep = this.Intent.GetIntExtra(AllowServRepKey, 0);
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Redraws from controller state, which may have changed while another activity such as
			// a search or warning screen was in front.
			this.RefreshScreen();
		}

		protected override void OnPause()
		{
			base.OnPause();
			// Saving on every pause writes the typed quantity to the item before the controller
			// persists its state.
			this.SaveState();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Handlers are removed so the reused controller does not call back into a destroyed
			// activity.
			if (this.controller != null)
			{
				this.controller.FormStateChanged -= this.controller_FormStateChanged;
				this.controller.ShowAdvancedSearchItem -= this.controller_ShowAdvancedSearchItem;
				this.controller.ItemSearchCompleted -= this.controller_ItemSearchCompleted;
				this.controller.CountryLevelServiceDueWarning -= this.controller_ProcessCountryLevelServiceDueWarnings;
				this.controller.BookCountryLevelIntoService -= serviceWarningManager.Controller_BookCountryLevelIntoService;
                this.controller.SaveItem -= controller_ProcessSave;
                this.controller.AbandonItem -= controller_AbandonItem;
            }
		}

		/// <summary>
		/// Routes results by request code; a code not listed is ignored and the base is not called.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode == BarcodeRequestCode)
			{
				this.serItem.BtnBarcode.HandleBarcode(resultCode, data);
			}
			else if (requestCode == AdvancedSearchRequestCode)
			{
				this.HandleAdvancedSearchResult(resultCode, data);
			}
			else if (requestCode == CountryLevelServiceDueWarning)
			{
				this.HandleCountryLevelServiceDueWarningResult(resultCode, data);
			}
		}

		#endregion

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				this.AbandonAndClose();
				return true;
			}
			else
			{
				return base.OnOptionsItemSelected(item);
			}
		}
		
		/// <summary>
		/// Back goes through AbandonAndClose instead of the default behaviour, so it always
		/// finishes with Result.Canceled, just like the Up button.
		/// </summary>
		public override void OnBackPressed()
		{
			this.AbandonAndClose();
		}

		#endregion

		/// <summary>
		/// When an item is loaded, the controller is reset first so a reused controller does not
		/// keep the abandoned item; in every state the result is Canceled.
		/// </summary>
		private void AbandonAndClose()
		{
			if (this.controller.State.ScreenState == DepotTransferAddItemState.FormState.ItemLoaded)
			{
				this.controller.Reset();
				this.SetResult(Result.Canceled);
				this.Finish();
			}
			else
			{
				this.SetResult(Result.Canceled);
				this.Finish();
			}
		}

		private void SetupControls()
		{
			this.serItem = this.FindViewById<SearchItem>(Resource.Id.serItem);
			this.serItem.Initialize(this.controller);
			this.serItem.BtnBarcode.SetupScanner(BarcodeRequestCode);

			this.txtQuantity = this.FindViewById<EditText>(Resource.Id.txtQuantity);
			this.lblItemDesc = this.FindViewById<TextView>(Resource.Id.lblItemDesc);

			this.btnPlus = FindViewById<Button>(Resource.Id.btnPlus);
			btnPlus.Click += btnPlus_Click;

			this.btnMinus = FindViewById<Button>(Resource.Id.btnMinus);
			btnMinus.Click += btnMinus_Click;

			this.btnSave = FindViewById<Button>(Resource.Id.btnSave);
			btnSave.Click += this.btnSave_Click;
		}

		#region Button Events

		/// <summary>
		/// Adds one to the shown quantity, e.g. 2 becomes 3; there is no upper bound.
		/// </summary>
		private void btnPlus_Click(object sender, EventArgs e)
		{
			double value = this.txtQuantity.Text.ConvertToDouble();
			value++;
			this.txtQuantity.Text = value.ToString();
		}

		/// <summary>
		/// Subtracts one only while the value is above 1, so 3 becomes 2 and 1 stays 1; this button
		/// cannot take the quantity below one.
		/// </summary>
		private void btnMinus_Click(object sender, EventArgs e)
		{
			double value = this.txtQuantity.Text.ConvertToDouble();
			if (value > 1)
			{
				value--;
				this.txtQuantity.Text = value.ToString();
			}
		}

		#endregion

		/// <summary>
		/// An Ok result carries an item number under Result, which is run through the search
		/// control. A cancelled search leaves the screen as it was.
		/// </summary>
		private void HandleAdvancedSearchResult(Result resultCode, Intent data)
		{
			if (resultCode == Result.Ok)
			{
				var itemNo = data.GetStringExtra("Result");
				this.serItem.Search(itemNo, false);
			}
		}

		/// <summary>
		/// An Ok result with a non-blank list stores the returned service-due rows on the item and
		/// hands the chosen action to the controller. A blank list or any other result abandons the
		/// item through OnBackPressed.
		/// </summary>
		private void HandleCountryLevelServiceDueWarningResult(Result resultCode, Intent data)
		{
			if (resultCode == Result.Ok)
			{
				var serialisedResult = data.GetStringExtra("ReturnedResultsKey");
				
				if (!string.IsNullOrWhiteSpace(serialisedResult))
				{
					var returnedResults = new System.Collections.Generic.List<CommonData.Models.ServiceDueSearchResult>();
					returnedResults = JsonConvert.DeserializeObject<System.Collections.Generic.List<CommonData.Models.ServiceDueSearchResult>>(serialisedResult);
					
					this.controller.State.ItemToAdd.ServiceDueItems = returnedResults;

					// ReturnedAction falls back to 0 when the extra is absent, and that value is
					// then cast to the enum.
					var returnedAction = (ServiceDueEnums.ServiceDueResult)data.GetIntExtra("ReturnedAction", 0);
					this.controller.ProcessServiceDueResults(returnedAction, this.allowServRep);
				}
				else
				{
					this.OnBackPressed();
				}
			}
			else
			{
				this.OnBackPressed();
			}
		}

        /// <summary>
        /// A quantity that does not parse as a whole number, e.g. empty or 2.5, leaves the item's
        /// stored quantity unchanged; controller state is saved either way.
        /// </summary>
        private void SaveState()
		{
			int quantity;
			if (int.TryParse(this.txtQuantity.Text, out quantity))
			{
				if (this.controller.State.ItemToAdd != null)
				{
					this.controller.State.ItemToAdd.Quantity = quantity;
				}
			}

			this.controller.SaveState();
        }

        #region Event handlers

		/// <summary>
		/// Redraws are posted through RunOnUiThread, so views are touched on the UI thread whatever
		/// thread raised the event.
		/// </summary>
		private void controller_FormStateChanged(object sender, EventArgs e)
		{
			this.RunOnUiThread(() => this.RefreshScreen());
		}

		private void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
		{
			StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
		}

		/// <summary>
		/// Only a found item updates the search text and screen; on a miss nothing here changes.
		/// </summary>
		private void controller_ItemSearchCompleted(object sender, ItemSearchResultSearchEventArgs args)
		{
			this.RunOnUiThread(() =>
				{
					if (args.ItemFound)
					{
						this.serItem.Text = this.controller.State.ItemToAdd.ItemNo;
						this.RefreshScreen();
					}
				});
		}

		/// <summary>
		/// A manual save starts with no overrides. Overrides come only from the stock dialog or the
		/// controller's SaveItem event.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
			this.ProcessSave(false, false);
		}

		#endregion

		/// <summary>
		/// Search state clears the text, enables the search control and disables save and quantity;
		/// any other state does the reverse. A loaded item, when present, then fills the fields,
		/// replacing the cleared text.
		/// </summary>
		private void RefreshScreen()
		{
			bool newScreen = false;
			if (this.controller.State.ScreenState == DepotTransferAddItemState.FormState.Search)
			{
				newScreen = true;
				this.txtQuantity.Text = string.Empty;
				this.serItem.Text = string.Empty;
			}

			this.serItem.Enabled = newScreen;
			this.btnSave.Enabled = !newScreen;

			this.EnableQuantityControls(!newScreen);

			if (this.controller.State.ItemToAdd != null)
			{
				this.serItem.Text = this.controller.State.ItemToAdd.ItemNo;
				this.txtQuantity.Text = this.controller.State.ItemToAdd.Quantity.ToString();
				this.lblItemDesc.SetTextAndVisibility(this.controller.State.ItemToAdd.Desc);
			}
		}

		private void EnableQuantityControls(bool enable)
		{
			this.btnMinus.Enabled = enable;
			this.txtQuantity.Enabled = enable;
			this.btnPlus.Enabled = enable;
		}

		private void SaveNewItem()
		{
			var intent = new Intent();

			// The JSON is taken before Reset is called, so the result holds the item as it was
			// before the controller is reset.
			intent.PutExtra(NewItemKey, this.controller.State.ItemToAdd.GetItemJSON());

			this.SetResult(Result.Ok, intent);

			this.controller.Reset();

			this.Finish();
		}

		/// <summary>
		/// Opens the service-due screen only when there are results. The list travels as JSON under
		/// ServiceDueKey and the origin screen as an int. The answer comes back under request code
		/// 3 and is handled in HandleCountryLevelServiceDueWarningResult.
		/// </summary>
		public void controller_ProcessCountryLevelServiceDueWarnings(object sender, AllocationItemServiceDueWarningEventArgs e)
		{
			if (e.Results.Any())
			{
				var intent = new Intent(this, typeof(ServiceDueActivity));

				var serializedData = JsonConvert.SerializeObject(e.Results);
				intent.PutExtra("ItemNoKey", e.ItemNo);
				intent.PutExtra("ItemDescKey", e.ItemDesc);
				intent.PutExtra("ServiceDueKey", serializedData);
				intent.PutExtra("ScreenFromKey", (int)e.ScreenFrom);

				this.StartActivityForResult(intent, CountryLevelServiceDueWarning);
			}
		}

		/// <summary>
		/// Does nothing when the search text is empty. A quantity that does not parse is stored as
		/// 0 before validation, e.g. abc gives 0. Outcomes other than Valid show a dialog.
		/// InsufficientStockCanOverride asks the user; on yes it reruns the save with the stock
		/// check overridden and the service override kept as passed.
		/// </summary>
		private void ProcessSave(bool overrideService, bool overrideStockCheck)
		{
			if (this.serItem.Text != string.Empty)
			{
				int quantity;
				if (int.TryParse(this.txtQuantity.Text, out quantity))
				{
					this.controller.State.ItemToAdd.Quantity = quantity;
				}
				else
				{
					this.controller.State.ItemToAdd.Quantity = 0;
				}

				var validation = this.controller.ValidateItem(this.allowServRep, overrideService, overrideStockCheck);

				switch (validation)
				{
					case AllocateItemToGroup.AllocateItemToGroupController.ItemValidation.Valid:
						this.SaveNewItem();
						break;

					default:
						// Dialogs are shown through RunOnUiThread; outcomes not listed fall to the
						// inner default and show nothing.
						this.RunOnUiThread(() =>
						{
							switch (validation)
							{
								case AllocateItemToGroup.AllocateItemToGroupController.ItemValidation.InsufficientStock:
									DialogHelper.ShowMessage(this, this.Resources.GetString(Resource.String.Error), this.Resources.GetString(Resource.String.ItemFound_But_It_Is_Not_Available));
									break;

								case AllocateItemToGroup.AllocateItemToGroupController.ItemValidation.ItemAlreadyExists:
									DialogHelper.ShowMessage(this, this.Resources.GetString(Resource.String.Error), this.Resources.GetString(Resource.String.item_already_exists_or_is_duplicate));
									break;

								case AllocateItemToGroup.AllocateItemToGroupController.ItemValidation.InsufficientStockCanOverride:
									EventHandler<Android.Content.DialogClickEventArgs> action = (x, y) =>
									{
										this.ProcessSave(overrideService, true);
									};

									DialogHelper.ShowYesNo(this, string.Empty, this.Resources.GetString(Resource.String.Not_enough_stock_are_you_sure), action, (x, y) => { });
									break;

								default:
									break;
							}
						});
						break;
				}
			}
		}

		/// <summary>
		/// The controller's SaveItem event saves with both the service and stock overrides set.
		/// </summary>
		public void controller_ProcessSave(object sender, EventArgs e)
		{
			this.ProcessSave(true, true);
		}

		/// <summary>
		/// The controller's AbandonItem event closes the screen the same way Back does.
		/// </summary>
		public void controller_AbandonItem(object sender, EventArgs e)
		{
			this.AbandonAndClose();
		}

    }

	/// <summary>
	/// Holds the AddItemController that OnCreate reuses when the fragment found under FragmentTag
	/// already has one.
	/// </summary>
	internal class  AddItemsTaskFragment : TaskFragment
	{
		#region Properties

		public AddItemController Controller { get; set; }

		#endregion

		public const string FragmentTag = "DepotTransferAddItemTaskFragment";
	}
}

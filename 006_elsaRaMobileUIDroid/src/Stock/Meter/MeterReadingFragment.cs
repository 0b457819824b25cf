/*
 * Drives meter reading entry on a controller that the host activity passes in through Init. Init
 * subscribes to the controller's state, advanced-search and confirmation events. It also binds the
 * item search control and draws the current state. Every state change is redrawn on the UI thread
 * by RefreshValues, which shows the reading area only while an item is loaded. Saving parses the
 * typed reading, stores it in the controller state and calls SaveMeterReading(false); a
 * confirmation the user accepts leads to SaveMeterReading(true). Scanner and advanced search
 * results return through OnActivityResult, routed by request code.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.Stock.MeterReading;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;
using UIS = elsaRa.Mobile.UI.Droid.Search.SearchItem;

namespace elsaRa.Mobile.UI.Droid.Stock.Meter
{
	/// <summary>
	/// Finds an item, shows its current meter reading and takes the new one; the save goes through
	/// the controller, which asks for confirmation (or refuses a lower reading) first.
	/// </summary>
	class MeterReadingFragment : SearchFragmentBase<UIS>
	{
		public const string FragmentTag = "MeterReadingFragment";
		/// <summary>
		/// Request codes that route OnActivityResult: 1 goes to the barcode button and 2 to the
		/// advanced search result, so the two must differ.
		/// </summary>
		const int BarcodeRequestCode = 1;
		const int AdvancedSearchRequestCode = 2;

		MeterReadingControllerBase controller;
		View layMeterReading;
		TextView lblMeterItemDesc;
		TextView lblMeterOld;
		EditText txtMeterNew;
		Button btnSave;

		public void Init(MeterReadingControllerBase controller)
		{
			// Handlers are added only when the controller changes, so a repeated Init with the
			// same controller does not subscribe twice; the search control and values below are
			// set up again on every call.
			if (this.controller != controller)
			{
				this.controller = controller;
				this.controller.FormStateChanged += controller_FormStateChanged;
				this.controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
				this.controller.ShowConfirmationMessage += controller_ShowConfirmationMessage;
			}

			// serItem is assigned in OnCreateView, so Init must run after the view exists; calling
			// it from OnActivityCreated keeps that order.
			serItem.Initialize(controller);
			serItem.BtnBarcode.SetupScanner(this, BarcodeRequestCode);
			RefreshValues();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.MeterReadingEntry, container, false);
			serItem = view.FindViewById<UIS>(Resource.Id.serMeterItem);
			layMeterReading = view.FindViewById(Resource.Id.layMeterReading);
			lblMeterItemDesc = view.FindViewById<TextView>(Resource.Id.lblMeterItemDesc);
			lblMeterOld = view.FindViewById<TextView>(Resource.Id.lblMeterOld);
			txtMeterNew = view.FindViewById<EditText>(Resource.Id.txtMeterNew);
			btnSave = view.FindViewById<Button>(Resource.Id.btnSaveMeterReading);
			btnSave.Click += btnSave_Click;
			return view;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			(Activity as Interfaces.IFragmentActivity)?.InitializeFragment(this);
		}

		public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode == BarcodeRequestCode)
			{
				serItem.BtnBarcode.HandleBarcode(resultCode, data);
				return;
			}

			if (requestCode == AdvancedSearchRequestCode)
			{
				// A cancelled search is ignored; on Ok the value returned under "Result" is
				// searched as if it had been entered.
				if (resultCode == Result.Ok)
				{
					serItem.Search(data.GetStringExtra("Result"), true);
				}
				return;
			}

			// Any other request code goes to the base class.
			base.OnActivityResult(requestCode, resultCode, data);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// controller is still null if Init never ran, and then there is nothing to detach.
			if (controller != null)
			{
				controller.FormStateChanged -= controller_FormStateChanged;
				controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
				controller.ShowConfirmationMessage -= controller_ShowConfirmationMessage;
			}
		}

		void btnSave_Click(object sender, EventArgs e)
		{
			// A reading that is not a number is not taken; the controller checks it against the
			// current reading.
			if (!double.TryParse(txtMeterNew.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var reading))
			{
				// NumberStyles.Float accepts a sign, a decimal point and an exponent but no group
				// separator, so in an English culture "1234.5" passes while "1,234" and a blank
				// box are refused here.
				DialogHelper.ShowMessage(Activity, Resources.GetString(Resource.String.MeterReading), Resources.GetString(Resource.String.WorkshopJobMeterReadingRequired));
				return;
			}

			controller.State.MeterNew = reading;
			// Passing false lets the controller check the reading first; it answers through
			// ShowConfirmationMessage rather than a return value.
			controller.SaveMeterReading(false);
		}

		void controller_ShowConfirmationMessage(object sender, ShowMessageEventArgs e)
		{
			Activity.RunOnUiThread(() =>
			{
				if (e.Type == ShowMessageEventArgs.MessageType.Confirm)
				{
					// Yes repeats the save with true; No leaves the reading unsaved, while the
					// typed value stays in the controller state.
					DialogHelper.ShowYesNo(Activity, Resources.GetString(Resource.String.msgMeteredConfirmTitle), e.Message, () => controller.SaveMeterReading(true), () => { });
				}
				else
				{
					// Any other message type, such as the refusal of a lower reading, is only
					// shown as information.
					DialogHelper.ShowMessage(Activity, Resources.GetString(Resource.String.MeterReading), e.Message);
				}
			});
		}

		void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
		{
			StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
		}

		void controller_FormStateChanged(object sender, EventArgs e)
		{
			Activity?.RunOnUiThread(RefreshValues);
		}

		void RefreshValues()
		{
			// The views are null before OnCreateView and the controller is null before Init; in
			// either case there is nothing to draw yet.
			if (controller == null || layMeterReading == null)
			{
				return;
			}

			var state = controller.State;
			bool loaded = state.State == MeterReadingFormState.StateEnum.ItemLoaded;
			layMeterReading.Visibility = loaded ? ViewStates.Visible : ViewStates.Gone;
			// When no item is loaded every field is cleared, so the reset done by the back button
			// also empties the search text.
			serItem.Text = loaded ? state.ItemNo : string.Empty;
			lblMeterItemDesc.Text = loaded ? state.ItemDesc : string.Empty;
			lblMeterOld.Text = loaded ? state.MeterOld.ToString(CultureInfo.CurrentCulture) : string.Empty;
			// The new reading box is refilled from the state on every change, so a value typed but
			// not saved is replaced when the state changes.
			txtMeterNew.Text = loaded ? state.MeterNew.ToString(CultureInfo.CurrentCulture) : string.Empty;
		}
	}
}

/*
 * Shows and edits the off-hire details of one item: returned or sold, damaged and lost quantities,
 * meter, days unavailable, notes, fuel level, damage panels and photos, with accessories listed
 * below. All values live in the State of an OffHireQuantitiesControllerBase. OnCreateView inflates
 * the layout and binds the controls that need no controller, and Init must come after it to attach
 * the controller, bind the rest and fill the views through RefreshState. UpdateState copies the
 * views back into State on pause, on losing visibility and before saving. The save button runs
 * confirmations and checks before SaveOffHireItem stores the item and finishes the host activity;
 * child activities report back through OnActivityResult by request code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire;
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using elsaRa.Mobile.AppBusinessServices.OffHire.Quantities;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.OffHire.DamageAdmin;
using elsaRa.Mobile.UI.Droid.PhotoCapture;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.QuantityControl;
using NLog;
using Environment = Android.OS.Environment;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    [Obsolete]
    class OffhireItemDetailFragment : ListFragment
    {
        /// <summary>
        /// Before the hint is cleared on a fragment that is still visible, the current view values
        /// are written into State so edits made on this page are kept. A hint set to true, or a
        /// change while the fragment is not visible, only updates the base value.
        /// </summary>
        public override bool UserVisibleHint
        {
            get { return base.UserVisibleHint; }
            set
            {
                if (IsVisible && !value)
                    UpdateState();
                base.UserVisibleHint = value;
            }
        }

        /// <summary>
        /// Request codes for the camera, the damage-admin list and the fuel screen.
        /// OnActivityResult uses them to tell which child activity has returned.
        /// </summary>
        public const int PhotoRequestCode = 1;
        private const int DamagesRequestCode = 2;
        private const int FuelRequestCode = 3;

        /// <summary>
        /// Intent extra keys shared with the damage-admin and fuel activities that this fragment
        /// starts.
        /// </summary>
        public const string DamagesKey = "DamagesKey";
        public const string ItemNoKey = "ItemNoKey";
        public const string ItemDescKey = "ItemDescKey";
        public const string ContractKey = "ContractKey";
        public const string AcctNameKey = "AcctNameKey";
        public const string AcctNoKey = "AcctNoKey";
        /// <summary>
        /// Bundle key under which newImagePath is kept while the activity is recreated, for example
        /// while the camera app is in front.
        /// </summary>
        private const string NewImageKey = "NewImage";
        public const string QuantityKey = "QuantityKey";
        public const string FuelKey = "FuelKey";

        /// <summary>
        /// Set in Init. The fragment listens to this controller's FormStateChanged event and reads
        /// and writes all values through controller.State.
        /// </summary>
        OffHireQuantitiesControllerBase controller;
        protected View v;
        TextView txtItem;
        TextView txtOnSite;
        TextView txtQuantityOk;
        protected TextView txtQuantityDamaged;
        TextView txtQuantityLost;
        TextView lblMeter;
        TextView txtMeter;
        TextView txtDaysUnavail;
        Button btnMinusReturned;
        Button btnMinusDamaged;
        Button btnMinusLost;
        Button btnPlusReturned;
        Button btnPlusDamaged;
        Button btnPlusLost;
        protected LinearLayout layDamage;
        private LinearLayout layDamageAdmin;
        private Button btnDamageAdminDamages;
        LinearLayout layHireOnly;
        EditText txtDamageNotes;
        ImageView imgDamage;
        Button btnDamagePhoto;
        Button btnSave;
        LinearLayout layAccessories;
        /// <summary>
        /// Full path of the file handed to the camera app. It is set before the camera starts and
        /// read by HandlePhotoResult when the result arrives.
        /// </summary>
        private string newImagePath = string.Empty;
        private LinearLayout layDamaged;
        private LinearLayout layLost;
        private CheckBox chkUnchecked;
        private TextView lblNotes;
        private EditText txtNotes;
        private Button btnAllOk;
        private Button btnAllDamaged;
        private Button btnAllLost;
        private CheckBox chkBeyondRepair;

        private Button btnAddFuel;
        private TextView lblReturnedSold;
        private RadioGroup fuelGroup;
        private RadioButton emptyTank;
        private RadioButton quarterTank;
        private RadioButton halfTank;
        private RadioButton threeQuarterTank;
        private RadioButton fullTank;
        private AccessoryDrillDownAdapter adapter;
        /// <summary>
        /// Built in Init over the three quantity rows. The SetAll handler and the unused and
        /// refresh paths call it after changing quantities.
        /// </summary>
        private QuantityControlManager quantityManager;
        private CheckBox chkUnused;

        /// <summary>
        /// Attaches the controller and completes setup. It needs OnCreateView to have run, because
        /// every control lookup goes through v. It subscribes to FormStateChanged only when a
        /// different controller is passed, so calling it again with the same controller does not
        /// add a second subscription.
        /// </summary>
        public void Init(OffHireQuantitiesControllerBase activityController)
        {
            if (controller != activityController)
            {
                controller = activityController;
                controller.FormStateChanged += controller_FormStateChanged;
            }
            SetupControlsWithController();
            // One plus/text/minus triple for each of the returned, damaged and lost rows. The
            // manager is also given the on-site quantity and the save button.
            var array = new List<QuantityControlManager.NumberEditorControlArray>
            {
                new QuantityControlManager.NumberEditorControlArray { BtnPlus = btnPlusReturned, TxtQty = txtQuantityOk, BtnMinus = btnMinusReturned },
                new QuantityControlManager.NumberEditorControlArray { BtnPlus = btnPlusDamaged, TxtQty = txtQuantityDamaged, BtnMinus = btnMinusDamaged },
                new QuantityControlManager.NumberEditorControlArray { BtnPlus = btnPlusLost, TxtQty = txtQuantityLost, BtnMinus = btnMinusLost }
            };
            quantityManager = new QuantityControlManager(array, controller.State.Item.QuantityOnSite, btnSave);
            SetUpQuantityControls();
            // The adapter starts with an empty list. RefreshState loads the accessories from State
            // into it.
            adapter = new AccessoryDrillDownAdapter(Activity, new List<AccessoryListItem>());
            ListAdapter = adapter;
            // This comes last because RefreshState uses quantityManager and adapter, which are
            // created just above.
            RefreshState();
        }

        /// <summary>
        /// Hides the damaged and lost rows according to the controller flags. For example, with
        /// DisableDamaged true and DisableLost false only layDamaged is hidden. With both true, or
        /// with DisableLostDamaged true, the first branch hides both rows. No branch makes a row
        /// visible again.
        /// </summary>
        private void SetUpQuantityControls()
        {
            if (controller.DisableLostDamaged || (controller.DisableDamaged && controller.DisableLost))
            {
                layDamaged.Visibility = ViewStates.Gone;
                layLost.Visibility = ViewStates.Gone;
            }

            if (controller.DisableLost && !controller.DisableDamaged)
                layLost.Visibility = ViewStates.Gone;

            if (controller.DisableDamaged && !controller.DisableLost)
                layDamaged.Visibility = ViewStates.Gone;
        }


        /// <summary>
        /// Keeps the inflated view in v, because Init and the setup helpers look up their controls
        /// in it later.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.offhireitemdetail, container, false);
            
            SetupControls();
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // A host activity that implements IFragmentActivity is handed this fragment to
            // initialize.
            IFragmentActivity fa = Activity as IFragmentActivity;
            if (fa != null)
                fa.InitializeFragment(this);

            // Restores the photo path saved in OnSaveInstanceState. Without it, a camera result
            // arriving after the activity was recreated would have no file path.
            if (savedInstanceState != null)
                newImagePath = savedInstanceState.GetString(NewImageKey, string.Empty);
        }

        /// <summary>
        /// UpdateState runs before SaveState so that the saved state includes the latest edits in
        /// the views.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            UpdateState();
            controller.SaveState();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString(NewImageKey, newImagePath);

            base.OnSaveInstanceState(outState);
        }        

        /// <summary>
        /// Routes each child result by its request code. A result other than Ok leaves State
        /// unchanged. The damages and fuel cases return without calling the base method, and any
        /// other code is passed to it.
        /// </summary>
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case PhotoRequestCode:
                    HandlePhotoResult(resultCode);
                    break;
                case DamagesRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        // The damage list screen returns its whole damage list serialized as one
                        // string, which replaces the item's stored damages.
                        string s = data.GetStringExtra("NewDamagesKey");
                        controller.State.Item.SerializedDamageAdminDamages = s;
                    }
                    return;
                case FuelRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        string fuelItemsSerialized = data.GetStringExtra("FuelItems");
                        controller.State.Item.SerializedFuelItems = fuelItemsSerialized;
                        // The confirmation flag defaults to false when the extra is missing.
                        // BtnSaveOnClick reads it to decide whether to show the fuel warning for
                        // corporate sessions.
                        bool anyFuelItemConfirmed = data.GetBooleanExtra("FuelItemsConfirmedKey", false);
                        controller.State.Item.AnyFuelItemsConfirmed = anyFuelItemConfirmed;
                    }
                    return;
                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        /// <summary>
        /// Binds the controls whose behaviour does not depend on the controller. The lost and
        /// damaged controls are bound later in SetUpLostDamagedControls.
        /// </summary>
        void SetupControls()
        {
            txtItem = v.FindViewById<TextView>(Resource.Id.item);
            txtOnSite = v.FindViewById<TextView>(Resource.Id.onsite);
            txtQuantityOk = v.FindViewById<TextView>(Resource.Id.quantityOk);
            lblReturnedSold = v.FindViewById<TextView>(Resource.Id.labelReturnedSold);
            btnMinusReturned = v.FindViewById<Button>(Resource.Id.btnMinusReturned);
            btnPlusReturned = v.FindViewById<Button>(Resource.Id.btnPlusReturned);
            btnAllOk = v.FindViewById<Button>(Resource.Id.btnAllOk);
            // All OK sets the returned quantity to the full on-site quantity and zeroes the
            // damaged and lost quantities.
            btnAllOk.Click += (sender, e) => SetAll(txtQuantityOk);
            txtMeter = v.FindViewById<TextView>(Resource.Id.meter);
            lblMeter = v.FindViewById<TextView>(Resource.Id.labelMeter);
            txtDaysUnavail = v.FindViewById<TextView>(Resource.Id.daysunavail);
            layAccessories = v.FindViewById<LinearLayout>(Resource.Id.layAccessories);
            btnAddFuel = v.FindViewById<Button>(Resource.Id.btnAddFuel);
            btnAddFuel.Click += btnAddFuelOnClick;
            btnSave = v.FindViewById<Button>(Resource.Id.btnSave);
            btnSave.Click += BtnSaveOnClick;
            layHireOnly = v.FindViewById<LinearLayout>(Resource.Id.layHireOnly);
            chkUnused = v.FindViewById<CheckBox>(Resource.Id.chkUnused);
        }

        /// <summary>
        /// Writes the views into State first, so every check below reads the values as entered. A
        /// warning dialog is shown when a corporate session has a meter below its initial reading,
        /// when the meter reading has changed, or when a corporate fuel-managed item has no
        /// confirmed fuel items. Answering Yes in that dialog goes straight to the zero-sold check.
        /// Without any warning, the fraction and beyond-repair checks run first.
        /// </summary>
        private void BtnSaveOnClick(object sender, EventArgs e)
        {
            UpdateState();
            if ((controller.session.IsCorporate && controller.IsItemMeterLessThanInitial) ||
                controller.HasMeterReadingChanged() ||
                (controller.State.Item.FuelManagedItem && !controller.State.Item.AnyFuelItemsConfirmed &&
                 controller.session.IsCorporate))
            {
                string title = Resources.GetString(Resource.String.Corporate_off_hire_warning_title);
                string message = string.Empty;

                // For corporate fuel-managed items without confirmed fuel, the text is chosen in
                // this order: meter lower than initial, then meter changed, then the fuel sales
                // prompt.
                if (controller.State.Item.FuelManagedItem && !controller.State.Item.AnyFuelItemsConfirmed &&
                    controller.session.IsCorporate)
                {
                    if (controller.IsItemMeterLessThanInitial)
                    {
                        title = Resources.GetString(Resource.String.Corporate_off_hire_fuel_meter_title);
                        message = string.Format(Resources.GetString(Resource.String.Corporate_confirm_fuel_meter_message), controller.State.Meter);
                    }
                    else if (controller.HasMeterReadingChanged())
                    {
                        title = Resources.GetString(Resource.String.Corporate_off_hire_fuel_meter_title);
                        message = Resources.GetString(Resource.String.Corporate_meter_change_confirm_fuel_message);
                    }
                    else
                    {
                        title = Resources.GetString(Resource.String.Corporate_off_hire_fuel_sales_title);
                        message = Resources.GetString(Resource.String.Corporate_off_hire_fuel_sales_message);
                    }
                }
                else
                {
                    // When the meter is not below its initial reading, the warning was raised by a
                    // changed meter reading, so the default change-meter message is used.
                    if (controller.IsItemMeterLessThanInitial)
                        message = string.Format(Resources.GetString(Resource.String.Corporate_off_hire_change_meter_message), controller.State.Meter);
                    else
                        message = Resources.GetString(Resource.String.Corporate_off_hire_change_meter_message_default);
                }

                DialogHelper.ShowYesNo(this.Activity, title, message,
                    (x, y) =>
                    {
                        OffHireWithSalesZeroQtyCheck();
                    },
                    (x, y) =>
                    {
                        return;
                    });
            }

            else
            {
                // Unique items cannot be off-hired in part. For example, 1.5 returned on a unique
                // item stops here with a message.
                if (AnyFractionQuantitiesForUniqueItems())
                {
                    DialogHelper.ShowMessage(Activity, String.Empty, Resources.GetString(Resource.String.offHireNotInWholeNumberUniqueItems));
                    return;
                }
                // Beyond repair needs a damaged quantity. With the box ticked and damaged at 0,
                // saving is blocked.
                if (controller.State.BeyondRepair && controller.State.QuantityDamaged == 0d)
                {
                    DialogHelper.ShowMessage(Activity, String.Empty, Resources.GetString(Resource.String.damaged_items_available_for_stock));
                    return;
                }
                else
                    OffHireWithSalesZeroQtyCheck();
            }
        }

        /// <summary>
        /// Returns true only for unique items where the OK, damaged or lost quantity has a
        /// fractional part. For non-unique items it always returns false.
        /// </summary>
        private bool AnyFractionQuantitiesForUniqueItems()
        {
            if (!controller.State.Item.Unique)
                return false;

            if (IsFraction(controller.State.QuantityDamaged) || IsFraction(controller.State.QuantityLost) ||
                IsFraction(controller.State.QuantityOK))
                return true;

            return false;
        }

        private bool IsFraction(double value)
        {
            // The remainder of division by 1 is the fractional part. For 2.5 it is 0.5, so the
            // result is true; for 3.0 it is 0, so false. A negative value such as -0.5 gives -0.5,
            // which is not above 0, so false.
            return (value % 1.0) > 0;
        }

        /// <summary>
        /// Opens the fuel entry screen with the item details and the currently stored serialized
        /// fuel items. The result comes back under FuelRequestCode and replaces those items.
        /// </summary>
        private void btnAddFuelOnClick(object sender, EventArgs e)
        {
            Intent intent = new Intent(this.Activity, typeof(AddFuelActivity));
            intent.PutExtra(ItemNoKey, controller.State.Item.ItemNo);
            intent.PutExtra(ItemDescKey, controller.State.Item.ItemDesc);
            intent.PutExtra(ContractKey, controller.State.Item.Contract);
            intent.PutExtra(FuelKey, controller.State.Item.SerializedFuelItems);
            intent.PutExtra("CIRECIDKey", string.Empty);
            intent.PutExtra("ScreenFromKey", 0);
            this.StartActivityForResult(intent, FuelRequestCode);
        }

        /// <summary>
        /// Binds and configures the controls that depend on the controller and its session.
        /// SetUpLostDamagedControls runs first because the later handlers use the damaged and lost
        /// controls it binds.
        /// </summary>
        void SetupControlsWithController()
        {
            if (controller == null)
                throw new NullReferenceException("controller");

            SetUpLostDamagedControls();
            SetupFuelLevelControls();
            SetupUncheckedControl();
            SetupNotesControls();

            // The add-fuel button is shown only when all three hold: corporate session, fuel
            // management switched on, and a fuel-managed item. Otherwise it keeps its visibility
            // from the layout.
            if (controller.session.IsCorporate && controller.session.SystemOptions.UseFuelManagement && controller.State.Item.FuelManagedItem)
                btnAddFuel.Visibility = ViewStates.Visible;

            OffHireItem offHireItem = controller?.State?.Item;
            if (chkUnused != null && offHireItem != null)
            {
                // IsUnused is looked up on the item's runtime type, so only item types that
                // declare such a property drive the checkbox. The value is cast to bool.
                var property = offHireItem.GetType().GetProperty("IsUnused");
                if (property != null)
                {
                    // The handler is detached while the initial value is set, so loading the
                    // checkbox does not run ChkUnused_CheckedChange, which would write the value
                    // back and zero and lock the damaged and lost quantities.
                    chkUnused.CheckedChange -= ChkUnused_CheckedChange;
                    chkUnused.Checked = (bool)property.GetValue(offHireItem);
                    chkUnused.CheckedChange += ChkUnused_CheckedChange;
                }
            }
            // Office sessions never show the unused checkbox.
            if (controller.session.IsOffice)
            {
                chkUnused.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Stores the new value in the item's IsUnused property through reflection. Marking the
        /// item unused zeroes the damaged and lost quantities, disables them, hides their plus
        /// buttons and locks them in the quantity manager. Clearing it undoes all of that. The
        /// manager then re-evaluates which controls are enabled.
        /// </summary>
        private void ChkUnused_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            OffHireItem offHireItem = controller?.State?.Item;
            if (offHireItem != null)
            {
                var property = offHireItem.GetType().GetProperty("IsUnused");
                if (property != null)
                {
                    property.SetValue(offHireItem, e.IsChecked);
                }
            }
            if (chkUnused.Checked)
            {
                txtQuantityDamaged.Enabled = false;
                txtQuantityDamaged.Text = "0";
                txtQuantityLost.Enabled = false;
                txtQuantityLost.Text = "0";
                btnMinusDamaged.Enabled = false;
                btnMinusLost.Enabled = false;
                btnPlusDamaged.Visibility = ViewStates.Gone;
                btnPlusLost.Visibility = ViewStates.Gone;
                btnAllDamaged.Enabled = false;
                btnAllLost.Enabled = false;
                quantityManager?.SetControlLocked(txtQuantityDamaged, true);
                quantityManager?.SetControlLocked(txtQuantityLost, true);
            }
            else
            {
                quantityManager?.SetControlLocked(txtQuantityDamaged, false);
                quantityManager?.SetControlLocked(txtQuantityLost, false);

                txtQuantityDamaged.Enabled = true;
                txtQuantityLost.Enabled = true;
                btnMinusDamaged.Enabled = true;
                btnMinusLost.Enabled = true;
                btnPlusDamaged.Visibility = ViewStates.Visible;
                btnPlusLost.Visibility = ViewStates.Visible;
                btnAllDamaged.Enabled = true;
                btnAllLost.Enabled = true;
            }
            quantityManager?.EnableQuantityControls();
        }

        /// <summary>
        /// Notes are shown only when the host is in FromItem mode and the custom-field option is
        /// not 0. In other modes the visibility from the layout is left as it is. The cast requires
        /// the host activity to be an OffhireItemActivity.
        /// </summary>
        private void SetupNotesControls()
        {
            lblNotes = v.FindViewById<TextView>(Resource.Id.labelNotes);
            txtNotes = v.FindViewById<EditText>(Resource.Id.txtNotes);

            if (controller?.session == null)
                throw new NullReferenceException("session");

            if (((OffhireItemActivity)Activity).ActivityMode == OffhireItemActivity.Mode.FromItem)
            {
                if (controller.session.MobileSystemOptions.OffHireItemsCustomField == 0)
                {
                    lblNotes.Visibility = ViewStates.Gone;
                    txtNotes.Visibility = ViewStates.Gone;
                }
                else
                {
                    lblNotes.Visibility = ViewStates.Visible;
                    txtNotes.Visibility = ViewStates.Visible;
                    txtNotes.Text = controller.State.Item.Notes;
                }
            }
        }

        /// <summary>
        /// The unchecked option is offered only when the mobile option is set, the session is
        /// corporate and the controller is an OffHireQuantitiesFromOhrController. Ticking it resets
        /// OK to the on-site quantity and the damaged and lost quantities to 0, locks the quantity
        /// controls and records the flag in State. Unticking it unlocks the controls again.
        /// </summary>
        private void SetupUncheckedControl()
        {
            chkUnchecked = v.FindViewById<CheckBox>(Resource.Id.chkUnchecked);

            if (controller.session == null)
                throw new NullReferenceException("session");

            if (controller.session.MobileSystemOptions.UncheckedOnOffHire && controller.session.IsCorporate && controller is OffHireQuantitiesFromOhrController)
            {
                chkUnchecked.Click += (o, e) =>
                {
                    // The invariant culture keeps the decimal separator a dot whatever the device
                    // locale is.
                    txtQuantityOk.Text = controller.State.Item.QuantityOnSite.ToString(CultureInfo.InvariantCulture);
                    txtQuantityDamaged.Text = "0";
                    txtQuantityLost.Text = "0";
                    EnableQuantityControls(!chkUnchecked.Checked);
                    controller.State.Unchecked = chkUnchecked.Checked;
                };
                chkUnchecked.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Three cases, checked in order. When the item is marked unused, only the OK row and the
        /// All OK button follow the enabled argument, and the damaged and lost controls stay
        /// disabled. For corporate OHR controllers with CompleteOHROnJourneyDropOff, every control
        /// is disabled whatever the argument. Otherwise, for non-corporate sessions or controllers
        /// that are not item-based, every control follows the argument. A corporate session with an
        /// OffHireQuantitiesFromItemController falls through all three and leaves the controls as
        /// they are.
        /// </summary>
        private void EnableQuantityControls(bool enabled)
        {
            if (chkUnused != null && chkUnused.Checked)
            {
                txtQuantityOk.Enabled = enabled;

                txtQuantityDamaged.Enabled = false;
                txtQuantityLost.Enabled = false;

                btnMinusDamaged.Enabled = false;
                btnMinusLost.Enabled = false;
                btnMinusReturned.Enabled = enabled;

                btnPlusDamaged.Enabled = false;
                btnPlusLost.Enabled = false;
                btnPlusReturned.Enabled = enabled;

                btnAllOk.Enabled = enabled;
                btnAllDamaged.Enabled = false;
                btnAllLost.Enabled = false;
            }
            else if (controller.session.IsCorporate && controller is OffHireQuantitiesFromOhrController && controller.session.SystemOptions.CompleteOHROnJourneyDropOff)
            {
                txtQuantityOk.Enabled = false;
                txtQuantityDamaged.Enabled = false;
                txtQuantityLost.Enabled = false;

                btnMinusDamaged.Enabled = false;
                btnMinusLost.Enabled = false;
                btnMinusReturned.Enabled = false;

                btnPlusDamaged.Enabled = false;
                btnPlusLost.Enabled = false;
                btnPlusReturned.Enabled = false;

                btnAllOk.Enabled = false;
                btnAllDamaged.Enabled = false;
                btnAllLost.Enabled = false;
            }
            else if (!controller.session.IsCorporate || !(controller is OffHireQuantitiesFromItemController))
            {
                txtQuantityOk.Enabled = enabled;
                txtQuantityDamaged.Enabled = enabled;
                txtQuantityLost.Enabled = enabled;

                btnMinusDamaged.Enabled = enabled;
                btnMinusLost.Enabled = enabled;
                btnMinusReturned.Enabled = enabled;

                btnPlusDamaged.Enabled = enabled;
                btnPlusLost.Enabled = enabled;
                btnPlusReturned.Enabled = enabled;

                btnAllOk.Enabled = enabled;
                btnAllDamaged.Enabled = enabled;
                btnAllLost.Enabled = enabled;
            }
        }

        /// <summary>
        /// The fuel-level radio group is shown only for items that are both sales and fuel items.
        /// Each button writes a share of the on-site quantity into the OK text. For example, with
        /// 40 on site, half writes 20 and three quarters writes 30.
        /// </summary>
        private void SetupFuelLevelControls()
        {
            fuelGroup = v.FindViewById<RadioGroup>(Resource.Id.fuelGroup);
            emptyTank = v.FindViewById<RadioButton>(Resource.Id.emptyTank);
            quarterTank = v.FindViewById<RadioButton>(Resource.Id.quarterTank);
            halfTank = v.FindViewById<RadioButton>(Resource.Id.halfTank);
            threeQuarterTank = v.FindViewById<RadioButton>(Resource.Id.threeQuarterTank);
            fullTank = v.FindViewById<RadioButton>(Resource.Id.fullTank);

            if ((controller.State.Item.IsSale && controller.State.Item.FuelItem))
            {
                fuelGroup.Visibility = ViewStates.Visible;

                emptyTank.Click += (object sender, EventArgs e) =>
                {
                    this.txtQuantityOk.Text = "0";
                };

                quarterTank.Click += (object sender, EventArgs e) =>
                {
                    this.txtQuantityOk.Text = (0.25 * this.controller.State.Item.QuantityOnSite).ToString();
                };

                halfTank.Click += (object sender, EventArgs e) =>
                {
                    this.txtQuantityOk.Text = (0.50 * this.controller.State.Item.QuantityOnSite).ToString();
                };

                threeQuarterTank.Click += (object sender, EventArgs e) =>
                {
                    this.txtQuantityOk.Text = (0.75 * this.controller.State.Item.QuantityOnSite).ToString();
                };

                fullTank.Click += (object sender, EventArgs e) =>
                {
                    this.txtQuantityOk.Text = (this.controller.State.Item.QuantityOnSite).ToString();
                };
            }
            else
                fuelGroup.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Zeroes all three quantities, then puts the full on-site quantity into the chosen one.
        /// For example, with 5 on site, All Damaged gives OK 0, damaged 5, lost 0.
        /// </summary>
        void SetAll(TextView tv)
        {
            txtQuantityOk.Text = "0";
            txtQuantityDamaged.Text = "0";
            txtQuantityLost.Text = "0";

            if (tv == txtQuantityOk)
                txtQuantityOk.Text = controller.State.Item.QuantityOnSite.ToString();
            if (tv == txtQuantityDamaged)
                txtQuantityDamaged.Text = controller.State.Item.QuantityOnSite.ToString();
            if (tv == txtQuantityLost)
                txtQuantityLost.Text = controller.State.Item.QuantityOnSite.ToString();
            quantityManager.EnableQuantityControls();
        }

        /// <summary>
        /// Does nothing while damaged quantities are disabled. Otherwise it shows either the stored
        /// damage photo as a thumbnail or the take-photo button, never both.
        /// </summary>
        void SetUpDamageImageButtons()
        {
            if (controller.DisableLostDamaged || controller.DisableDamaged)
                return;

            imgDamage.Visibility = ViewStates.Gone;
            btnDamagePhoto.Visibility = ViewStates.Gone;

            if (!string.IsNullOrWhiteSpace(controller.State.DamageImage))
            {
                imgDamage.Visibility = ViewStates.Visible;

                Bitmap bm = ImageHelper.LoadImage(controller.State.DamageImage, false);
                imgDamage.SetImageBitmap(bm);
            }
            else
            {
                btnDamagePhoto.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Binds the damaged and lost rows, the damage panels and the beyond-repair box. Beyond
        /// repair is shown only when the licence allows it and the item's Type is 0. Any edit to
        /// the damaged quantity re-evaluates which damage panel is shown.
        /// </summary>
        protected virtual void SetUpLostDamagedControls()
        {
            layDamaged = v.FindViewById<LinearLayout>(Resource.Id.layDamaged);
            layLost = v.FindViewById<LinearLayout>(Resource.Id.layLost);

            txtQuantityLost = v.FindViewById<TextView>(Resource.Id.quantityLost);
            btnMinusLost = v.FindViewById<Button>(Resource.Id.btnMinusLost);
            btnPlusLost = v.FindViewById<Button>(Resource.Id.btnPlusLost);

            layDamage = v.FindViewById<LinearLayout>(Resource.Id.layDamage);
            layDamageAdmin = v.FindViewById<LinearLayout>(Resource.Id.layDamageAdmin);
            txtQuantityDamaged = v.FindViewById<TextView>(Resource.Id.quantityDamaged);
            btnMinusDamaged = v.FindViewById<Button>(Resource.Id.btnMinusDamaged);
            btnPlusDamaged = v.FindViewById<Button>(Resource.Id.btnPlusDamaged);
            txtDamageNotes = v.FindViewById<EditText>(Resource.Id.damageNotes);
            imgDamage = v.FindViewById<ImageView>(Resource.Id.imgDamage);
            btnDamagePhoto = v.FindViewById<Button>(Resource.Id.btnDamagePhoto);
            btnDamageAdminDamages = v.FindViewById<Button>(Resource.Id.btnDamageAdminDamages);

            btnAllLost = v.FindViewById<Button>(Resource.Id.btnAllLost);
            btnAllLost.Click += (object sender, EventArgs e) => SetAll(txtQuantityLost);
            chkBeyondRepair = v.FindViewById<CheckBox>(Resource.Id.chkBeyondRepair);
            chkBeyondRepair.Visibility = controller.session.Userlicence.CanMarkItemsBeyondRepair && controller.State.Item.Type == 0 ? ViewStates.Visible : ViewStates.Gone;
            btnAllDamaged = v.FindViewById<Button>(Resource.Id.btnAllDamaged);
            btnAllDamaged.Click += (object sender, EventArgs e) => SetAll(txtQuantityDamaged);

            txtQuantityDamaged.TextChanged += (object sender, Android.Text.TextChangedEventArgs e) =>
            {
                EnableDamageImageControls();
            };

            imgDamage.Click += (object sender, EventArgs e) =>
            {
                CapturePhoto();
            };

            // Corporate OHR controllers open the gallery for several photos. Every other case
            // takes one photo with the camera, as tapping the thumbnail does.
            btnDamagePhoto.Click += (object sender, EventArgs e) =>
            {
                if (controller.session.IsCorporate && controller is OffHireQuantitiesFromOhrController)
                    CapturePhotos();
                else
                    CapturePhoto();
            };

            if (controller.session.IsCorporate && controller is OffHireQuantitiesFromOhrController)
            {
                btnDamagePhoto.Text = Resources.GetString(Resource.String.btn_damage_image);
            }

            btnDamageAdminDamages.Click += btnDamageAdminDamages_Click;
        }

        /// <summary>
        /// The event can be raised off the UI thread, so the refresh is posted to the UI thread. If
        /// the fragment is not attached to an activity, the refresh is skipped. UpdateState raises
        /// this event itself, so each UpdateState is followed by a redraw from State.
        /// </summary>
        void controller_FormStateChanged(object sender, EventArgs e)
        {
            this.Activity?.RunOnUiThread(new Action(RefreshState));
        }

        /// <summary>
        /// Fills every view from controller.State and does nothing while no item is set. The
        /// heading is "ItemNo: ItemDesc", for example "A12: Drill", or just the description when
        /// there is no item number. The returned label reads Sold when sales are shown as sold and
        /// the item is a sale.
        /// </summary>
        void RefreshState()
        {
            if (controller.State.Item != null)
            {
                txtItem.Text = !String.IsNullOrEmpty(controller.State.Item.ItemNo)
                    ? controller.State.Item.ItemNo + ": " +
                      controller.State.Item.ItemDesc
                    : controller.State.Item.ItemDesc;
                txtOnSite.Text = string.Format("{0}: {1}", Resources.GetString(Resource.String.hf_on_site),
                    controller.State.Item.QuantityOnSite);
                lblReturnedSold.Text = (controller.session.SystemOptions.OHSaleItemsAsSoldNotReturned && (controller.State.Item.Type == ContractItem.TypeEnum.Sales || controller.State.Item.IsSale))
                                    ? Resources.GetString(Resource.String.offHireListSold)
                                    : Resources.GetString(Resource.String.offHireListReturned);

                // In sold mode, the first quantity box shows the sold quantity, and UpdateState
                // reads that box back as sold.
                var qtyOk = (controller.SalesQuantityAsSold) ? controller.State.QuantitySold : controller.State.QuantityOK;
                
                txtQuantityOk.Text = qtyOk.ToString();
                txtQuantityDamaged.Text = controller.State.QuantityDamaged.ToString();
                txtQuantityLost.Text = controller.State.QuantityLost.ToString();
                txtMeter.Text = controller.State.Meter.ToString();
                txtDaysUnavail.Text = controller.State.DaysUnavail.ToString();
                txtDamageNotes.Text = controller.State.DamageText;
                chkUnchecked.Checked = controller.State.Unchecked;

                chkBeyondRepair.Checked = controller.State.BeyondRepair;

                txtNotes.Text = controller.State.Notes;

                // Hire-only fields are hidden for sale items, and the meter label and field follow
                // whether the item is metered.
                layHireOnly.Visibility = controller.State.Item.IsSale
                    ? ViewStates.Gone
                    : ViewStates.Visible;

                txtMeter.Visibility = controller.State.Item.Metered ? ViewStates.Visible : ViewStates.Gone;
                lblMeter.Visibility = txtMeter.Visibility;


                quantityManager.EnableQuantityControls();
                SetUpDamageImageButtons();

                // An empty or missing accessory list hides the section. Nothing here shows it
                // again once it is hidden.
                if (controller.State.Accessories != null && controller.State.Accessories.Any())
                {
                    adapter.UpdateItems(controller.State.Accessories);
                }
                else
                {
                    layAccessories.Visibility = ViewStates.Gone;
                }
                if (chkUnused != null)
                {
                    OffHireItem offHireItem = controller.State.Item;
                    var property = offHireItem.GetType().GetProperty("IsUnused");
                    if (property != null)
                    {
                        chkUnused.Checked = (bool)property.GetValue(offHireItem);
                    }
                }
                // This runs last so that the unchecked and unused settings override the enabling
                // that the quantity manager applied above.
                EnableQuantityControls(!chkUnchecked.Checked);
            }
        }

        /// <summary>
        /// Chooses the damage panel from the damaged quantity, unless damaged quantities are
        /// disabled or damage descriptions are in use. Above 0, the damage-admin panel is shown
        /// when DamageAdmin or OverrideDamageAdmin is set, and the simple damage panel otherwise.
        /// At 0 without DamageAdmin, the simple panel is hidden and any recorded damage and photo
        /// are cleared from State.
        /// </summary>
        protected virtual void EnableDamageImageControls()
        {
            if (controller.DisableLostDamaged || controller.DisableDamaged) return;

            if (controller != null && controller.State != null && !controller.CheckDamageDescriptionsInUse())
            {
                if (DataTypeConversions.ConvertToDouble(txtQuantityDamaged.Text) > 0)
                {
                    if (controller.session.SystemOptions.DamageAdmin)
                        layDamageAdmin.Visibility = ViewStates.Visible;
                    else if (!controller.session.SystemOptions.DamageAdmin && controller.session.MobileSystemOptions.OverrideDamageAdmin)
                        layDamageAdmin.Visibility = ViewStates.Visible;
                    else
                        layDamage.Visibility = ViewStates.Visible;
                }
                else
                {
                    if (controller.session.SystemOptions.DamageAdmin)
                        layDamageAdmin.Visibility = ViewStates.Gone;
                    else
                    {
                        layDamage.Visibility = ViewStates.Gone;
                        controller.State.Damage.Clear();
                        controller.State.DamageImage = string.Empty;
                        SetUpDamageImageButtons();
                    }
                }
            }

            // Beyond repair can be ticked only while the damaged quantity is above 0. Dropping to
            // 0 unticks it and clears State.BeyondRepair, so a saved item is never beyond repair
            // without damage.
            if (controller != null && controller.State != null && DataTypeConversions.ConvertToDouble(txtQuantityDamaged.Text) > 0)
            {
                if (chkBeyondRepair.Visibility == ViewStates.Visible && controller.session.Userlicence.CanMarkItemsBeyondRepair)
                {
                    chkBeyondRepair.Enabled = true;
                }
            }
            else
            {
                chkBeyondRepair.Enabled = false;
                chkBeyondRepair.Checked = false;
                controller.State.BeyondRepair = false;
            }
        }

        /// <summary>
        /// The reverse of RefreshState: it parses the views into State and then raises
        /// FormStateChanged, which redraws the views. In sold mode the first box holds the sold
        /// quantity. For example, with 10 on site and 4 entered, QuantitySold is 4, QuantityOK is 6
        /// and SalesItemSold is true. Otherwise the box is the OK quantity and the sold values are
        /// reset.
        /// </summary>
        void UpdateState()
        {
            if (controller.State.Item != null)
            {
                ItemOffHireItem coti = controller.State.Item as ItemOffHireItem;

                if (controller.SalesQuantityAsSold)
                {
                    controller.State.QuantityOK = controller.State.Item.QuantityOnSite - DataTypeConversions.ConvertToDouble(txtQuantityOk.Text);
                    controller.State.QuantitySold = DataTypeConversions.ConvertToDouble(txtQuantityOk.Text);
                    controller.State.SalesItemSold = true;
                }
                else
                {
                    controller.State.QuantityOK = DataTypeConversions.ConvertToDouble(txtQuantityOk.Text);
                    controller.State.QuantitySold = 0;
                    controller.State.SalesItemSold = false;
                }

                controller.State.QuantityDamaged = DataTypeConversions.ConvertToDouble(txtQuantityDamaged.Text);
                controller.State.QuantityLost = DataTypeConversions.ConvertToDouble(txtQuantityLost.Text);

                controller.State.Meter = DataTypeConversions.ConvertToDouble(txtMeter.Text);
                controller.State.DaysUnavail = DataTypeConversions.ConvertToDouble(txtDaysUnavail.Text);
                controller.State.DamageText = txtDamageNotes.Text;
                controller.State.Unchecked = chkUnchecked.Checked;
                controller.State.Notes = txtNotes.Text;
                controller.State.BeyondRepair = chkBeyondRepair.Checked;
                // IsUnused is written back only for ItemOffHireItem instances, even though other
                // item types may have the property.
                if (chkUnused != null && coti != null)
                {
                    coti.IsUnused = chkUnused.Checked;
                }

                controller.RaiseFormStateChanged();
            }
        }

        /// <summary>
        /// Before opening the damage-admin list, the stored damages are deserialized, passed to
        /// RemoveDamageImageParameters and serialized again, so the list receives them after that
        /// step. Item, account, contract and damaged-quantity details travel as extras. The edited
        /// list comes back under DamagesRequestCode.
        /// </summary>
        private void btnDamageAdminDamages_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(controller.State.Item.SerializedDamageAdminDamages))
            {
                var oldItems = Newtonsoft.Json.JsonConvert.DeserializeObject<List<InsertDamageChargesParameters>>(controller.State.Item.SerializedDamageAdminDamages);
                DamageRegistrationImageHelper.RemoveDamageImageParameters(oldItems);
                controller.State.Item.SerializedDamageAdminDamages = Newtonsoft.Json.JsonConvert.SerializeObject(oldItems);
            }

            Intent damageIntent = new Intent(Activity, typeof(DamageAdminDamagesListActivity));
            damageIntent.PutExtra(DamagesKey, controller.State.Item.SerializedDamageAdminDamages);
            damageIntent.PutExtra(ItemNoKey, controller.State.Item.ItemNo);
            damageIntent.PutExtra(ItemDescKey, controller.State.Item.ItemDesc);
            damageIntent.PutExtra(AcctNameKey, controller.State.Item.AccountName);
            damageIntent.PutExtra(AcctNoKey, controller.State.Item.Account);
            damageIntent.PutExtra(ContractKey, controller.State.Item.Contract);
            // The damaged quantity is passed as a whole number, rounded to the nearest integer.
            damageIntent.PutExtra(QuantityKey, Convert.ToInt64(DataTypeConversions.ConvertToDouble(txtQuantityDamaged.Text)));

            StartActivityForResult(damageIntent, DamagesRequestCode);
        }

        /// <summary>
        /// Live off-hires must pass ValidateLiveOffHire first. After a final UpdateState the
        /// controller saves the item. A null result leaves the screen open, and a saved item closes
        /// the activity with Ok.
        /// </summary>
        void SaveOffHireItem()
        {
            bool isValidated = true;
            if (controller.LiveOffHire)
            {
                isValidated = ValidateLiveOffHire();
            }
            if (isValidated)
            {
                UpdateState();

                OffHireItem ohItem = controller.SaveItem();
                if (ohItem != null)
                {
                    // The intent only carries the result extras back to the calling activity. In
                    // FromContract mode the saved item must be a ContractOffHireItem, and its
                    // InspRecId is returned.
                    Intent ohcIntent = new Intent(Activity, typeof(OffHireContractFragment));

                    if (((OffhireItemActivity)Activity).ActivityMode == OffhireItemActivity.Mode.FromContract)
                    {
                        ContractOffHireItem itemContractOffHireItem = (ContractOffHireItem)ohItem;

                        ohcIntent.PutExtra("InspRecID", itemContractOffHireItem.InspRecId);
                    }

                    Activity.SetResult(Result.Ok, ohcIntent);
                    Activity.Finish();
                }
            }
        }

        /// <summary>
        /// Rejects a live off-hire when any current quantity is lower than the starting value
        /// passed in the intent, with missing extras counting as 0. For example, starting OK 3 and
        /// current OK 2 shows the error and stops the save. State already holds the view values,
        /// because BtnSaveOnClick ran UpdateState.
        /// </summary>
        private bool ValidateLiveOffHire()
        {
            var startOk = Activity.Intent.GetDoubleExtra("StaringOffHireOK", 0);
            var startDamaged = Activity.Intent.GetDoubleExtra("StaringOffHireDamaged", 0);
            var startLost = Activity.Intent.GetDoubleExtra("StaringOffHireLost", 0);
            
            if(startOk > controller.State.QuantityOK || startDamaged > controller.State.QuantityDamaged || startLost > controller.State.QuantityLost)
            {
                var detail = Resources.GetString(Resource.String.liveOffHireChangedError);
                DialogHelper.ShowMessage(Activity, Resources.GetString(Resource.String.error_occurred), new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Error, string.Empty, detail));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the tapped accessory in a new OffhireItemActivity in the same mode. It is started
        /// without a request code, so no result returns to this fragment.
        /// </summary>
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            AccessoryListItem ali = (AccessoryListItem)adapter[position];
            Intent intent = new Intent(this.Activity, typeof(OffhireItemActivity));
            intent.PutExtra("ItemKey", ali.Key);
            intent.PutExtra("ModeKey", (int)((OffhireItemActivity)Activity).ActivityMode);
            this.StartActivity(intent);
        }

        /// <summary>
        /// The gallery is started without a request code, so its photos are not reported through
        /// OnActivityResult. It receives the parent state key and the item key to locate the damage
        /// record.
        /// </summary>
        void CapturePhotos()
        {
            var photoGalleryIntent = new Intent(Activity, typeof(GalleryActivity));
            photoGalleryIntent.PutExtra("ParentKey", controller.ParentStateKey);
            photoGalleryIntent.PutExtra("DamageItemKey", controller.State.ItemKey);
            photoGalleryIntent.PutExtra("MultiDamagesKey", true);
            photoGalleryIntent.PutExtra("Title", Resources.GetString(Resource.String.btn_damage_image));
            StartActivity(photoGalleryIntent);
        }

        /// <summary>
        /// Asks for camera permission if needed, checks that a camera and a camera app exist, then
        /// has the camera write to a new uniquely named file under Pictures/elsaRa.
        /// </summary>
        async Task CapturePhoto()
        {
            // Camera permission is requested only when it is not already granted. If it is still
            // not granted, nothing happens.
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();

            if (!status.Equals(Xamarin.Essentials.PermissionStatus.Granted))
            {
                status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
            }

            if (status.Equals(Xamarin.Essentials.PermissionStatus.Granted))
            {

                Intent intent = new Intent(MediaStore.ActionImageCapture);

                if (!Activity.PackageManager.HasSystemFeature(PackageManager.FeatureCamera))
                {
                    Toast.MakeText(Activity, Resource.String.capture_photo_no_camera, ToastLength.Short).Show();
                    return;
                }

                // Only activities that match by default are counted, so an empty list means no app
                // can take the picture.
                var camAppList = Activity.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);

                if (camAppList.Count == 0)
                {
                    Toast.MakeText(Activity, Resource.String.capture_photo_no_camera_app, ToastLength.Short).Show();
                    return;
                }

                Java.IO.File direct = new Java.IO.File(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures), "elsaRa");

                if (!direct.Exists())
                {
                    direct.Mkdirs();
                }
                // A GUID file name keeps each photo separate from earlier ones in the same folder.
                Java.IO.File file = new Java.IO.File(direct, String.Format("{0}.jpg", Guid.NewGuid()));

                // The path is stored before the camera starts, because the result carries no path
                // and the activity may be recreated in between.
                newImagePath = file.Path;

                // The camera app gets a content URI from the app's file provider, whose authority
                // is the package name plus ".fileprovider", and writes the image to that file.
                Android.Net.Uri f = AndroidX.Core.Content.FileProvider.GetUriForFile(Activity.ApplicationContext, Activity.ApplicationContext.PackageName + ".fileprovider", file);

                intent.PutExtra(MediaStore.ExtraOutput, f);
                StartActivityForResult(intent, PhotoRequestCode);
            }
        }

        /// <summary>
        /// A cancelled or failed capture leaves DamageImage unchanged. With
        /// AlternateImageCompression set, the photo is loaded, resized with 800 as the pixel
        /// argument and written back over the same file as JPEG at the configured rate. The finally
        /// block closes the stream and recycles both bitmaps even if compression throws. The path
        /// is then stored as the damage image and the file is passed to the media scanner.
        /// </summary>
        void HandlePhotoResult(Result resultCode)
        {
            if (resultCode != Result.Ok)
                return;

            try
            {
                var session = SessionLocator.GetSession(false);
                if (session.MobileSystemOptions.AlternateImageCompression)
                {
                    var bitmap = ImageHelper.LoadImage(newImagePath, true);

                    Bitmap resizedPhotoBitmap = ImageHelper.ResizeBitmapPixels(Activity, bitmap, 800);

                    var stream = new FileStream(newImagePath, FileMode.Create);
                    try
                    {
                        resizedPhotoBitmap.Compress(Bitmap.CompressFormat.Jpeg, ((ActivityBase)Activity).Session.MobileSystemOptions.ImageCompressionRate, stream);
                    }
                    finally
                    {
                        stream.Close();
                        bitmap.Recycle();
                        resizedPhotoBitmap.Recycle();
                    }
                }

                controller.State.DamageImage = newImagePath;

                ImageHelper.RunMediaScan(Activity, newImagePath);
            }
            catch (Java.Lang.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// In sold mode with nothing sold, the user must confirm saving a zero sale. Yes marks the
        /// item sold and saves. No clears the sold flag and keeps the screen open. In every other
        /// case the item is saved directly.
        /// </summary>
        private void OffHireWithSalesZeroQtyCheck()
        {
            if (controller.SalesQuantityAsSold && controller.State.QuantitySold == 0)
            {

                string title = Resources.GetString(Resource.String.Confirm_Offhire_as_zero);
                string message = Resources.GetString(Resource.String.Confirm_Offhire_as_zero_message);

                DialogHelper.ShowYesNo(this.Activity, title, message,
                    (x, y) =>
                    {
                        controller.State.SalesItemSold = true;
                        SaveOffHireItem();
                    },
                    (x, y) =>
                    {
                        controller.State.SalesItemSold = false;
                        return;
                    });
            }
            else
                SaveOffHireItem();
        }
    }
}

/*
 * Quantity step of the part allocation flow. It shows the chosen item number, a quantity with
 * minus and plus buttons, and a recharge checkbox, and it saves the allocation. The
 * FitterBookingAllocationController comes from the host activity through InitializeFragment and
 * Init. RefreshState redraws the form from controller state whenever FormStateChanged fires.
 * Before validating, saving or pausing, UpdateState copies the form back into the state. Saving
 * runs on the FitterBookingPartTaskFragment and finishes the activity only when SaveItem succeeds;
 * override questions raised by the controller are handled by the activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    class FitterBookingPartFragment : Fragment
    {
        public const string FragmentTag = "FitterBookingPartFragment";

        /// <summary>
        /// Request codes for OnActivityResult; results with any other code go to the base
        /// implementation.
        /// </summary>
        private const int BarcodeRequestCode = 1;
        private const int AdvancedSearchRequestCode = 2;

        /// <summary>
        /// Shared with the other tabs of FitterBookingPartActivity and set only through Init.
        /// </summary>
        private FitterBookingAllocationController controller;

        // Form Views
        private EditText txtItemNo;
        private Button btnMinus;
        private EditText txtQuantity;
        private Button btnPlus;
        private CheckBox chkRecharge;
        private Button btnSave;

        public FitterBookingPartFragment()
        {
        }

        /// <summary>
        /// Same contract as the other tabs: subscribe once per controller instance, then draw.
        /// </summary>
        public void Init(FitterBookingAllocationController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged +=
                    controller_FormStateChanged;
            }
            RefreshState();
        }

        public override View OnCreateView(
            LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.FitterBookingPart, container, false);

            SetupControls(v);
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            UpdateState();
            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -=
                    controller_FormStateChanged;
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case BarcodeRequestCode:
                    break;
                case AdvancedSearchRequestCode:
                    HandleAdvancedSearchResult(resultCode, data);
                    break;
                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        #region Event handlers setup

        /// <summary>
        /// Only the three buttons get handlers; the item number, quantity and recharge values are
        /// read back in UpdateState.
        /// </summary>
        private void SetupControls(View v)
        {
            txtItemNo = v.FindViewById<EditText>(Resource.Id.txtItemNo);
            btnMinus = v.FindViewById<Button>(Resource.Id.btnMinus);
            txtQuantity = v.FindViewById<EditText>(Resource.Id.txtQuantity);
            btnPlus = v.FindViewById<Button>(Resource.Id.btnPlus);
            chkRecharge = v.FindViewById<CheckBox>(Resource.Id.chkRecharge);
            btnSave = v.FindViewById<Button>(Resource.Id.btnSave);

            btnMinus.Click += btnMinus_Click;
            btnPlus.Click += btnPlus_Click;
            btnSave.Click += btnSave_Click;
        }

        private void btnPlus_Click(object sender, System.EventArgs e)
        {
            ChangeQuantity(1);
        }

        private void btnMinus_Click(object sender, System.EventArgs e)
        {
            ChangeQuantity(-1);
        }

        /// <summary>
        /// Turns a comma into a dot and parses with the invariant culture, so "2,5" becomes 2.5 on
        /// any device locale. Text that isn't a number throws FormatException.
        /// </summary>
        double ConvertToDouble(string input)
        {
            return Convert.ToDouble(
                input.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The text must first parse under the current culture before it is parsed again through
        /// ConvertToDouble. A result of zero or less is not written, so the minus button stops at
        /// the last positive value. Example: 1 minus 1 gives 0 and the text stays 1, while 1.5
        /// minus 1 gives 0.5, which is shown.
        /// </summary>
        private void ChangeQuantity(double change)
        {
            if (double.TryParse(txtQuantity.Text, out double quantity))
            {
                quantity = ConvertToDouble(txtQuantity.Text);
                quantity += change;
                if (quantity > 0)
                {
                    txtQuantity.Text = quantity.ToString();
                }
            }
        }

        /// <summary>
        /// UpdateState runs first so validation and saving see what is on screen. A non-empty
        /// ValidateSave result is shown as a warning, and nothing is saved.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            UpdateState();
            var invalid = controller.ValidateSave();
            if (invalid.Length > 0)
            {
                DialogHelper.ShowWarning(Activity, string.Empty, invalid);
                return;
            }

            // The save runs on the task fragment with override set to false. If SaveItem returns
            // false the activity stays open.
            TaskFragment.GetFragment<FitterBookingPartTaskFragment>(
                Activity.FragmentManager,
                FitterBookingPartTaskFragment.FragmentTag).ExecuteGenericTask(
                    () =>
                    {
                        if (controller.SaveItem(false))
                        {
                            Activity.Finish();
                        }
                    });
        }

        void controller_FormStateChanged(object sender, System.EventArgs e)
        {
            // Skips the refresh once detached and moves it to the UI thread, as in the other tabs.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                    {
                        RefreshState();
                    });
            }
        }

        /// <summary>
        /// Opens the stock item search with this fragment as the caller, so its result arrives in
        /// OnActivityResult with AdvancedSearchRequestCode.
        /// </summary>
        void controller_ShowAdvancedSearchItem(object sender,
            ShowAdvancedStockItemSearchEventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    elsaRa.Mobile.UI.Droid.Search.AdvancedSearch.StockItemSearchActivity.ShowSearch(
                        this, AdvancedSearchRequestCode, e);
                });
            }
        }

        #endregion

        /// <summary>
        /// The item number is editable only when TextItem is set. The minus, plus and quantity
        /// controls are disabled for a unique item, so its quantity can't be changed.
        /// </summary>
        private void RefreshState()
        {
            FitterBookingAllocationFormState state = controller.State;

            txtItemNo.Text = state.ItemNo;
            txtItemNo.Enabled = state.TextItem;
            txtQuantity.Text = state.Quantity.ToString();
            chkRecharge.Checked = state.Recharge;

            bool editQty = !state.UniqueItem;
            btnMinus.Enabled = editQty;
            txtQuantity.Enabled = editQty;
            btnPlus.Enabled = editQty;
        }

        /// <summary>
        /// Quantity is stored as the text in the box, with no parsing done here.
        /// </summary>
        private void UpdateState()
        {
            controller.State.ItemNo = txtItemNo.Text;
            controller.State.Quantity = txtQuantity.Text;
            controller.State.Recharge = chkRecharge.Checked;
        }

        private void HandleAdvancedSearchResult(
            Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                data.GetStringExtra("Result");
            }
        }

        
    }
}

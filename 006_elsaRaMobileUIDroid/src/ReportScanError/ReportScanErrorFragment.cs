/*
 * Shows a form for reporting a scan error on an item, with a quantity, a customer account, a
 * contract and a memo, and saves it through the controller. SetUpControls finds each view and
 * binds the quantity, contract, account number, account name and memo two-way to the controller,
 * so the controller holds what the user enters. Account and contract lookups start from the search
 * buttons or the Enter key. Saving asks for confirmation, then the controller creates the
 * transaction and the activity finishes.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.ReportScanError;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using System;

namespace elsaRa.Mobile.UI.Droid.ReportScanError
{
    class ReportScanErrorFragment : MVVMFragmentBase<ReportScanErrorController>
    {
        TextView lblItem;
        Button btnMinus;
        EditText txtQuantity;
        Button btnPlus;
        EditText txtCustomerCode;
        TextView lblCustomerName;
        ImageButton btnAccountSearch;
        EditText txtContract;
        ImageButton btnContractSearch;
        EditText txtMemo;
        Button btnSave;

        public override int ViewId
        {
            get { return Resource.Layout.ReportScanErrorFragment; }
        }

        protected override void SetUpControls()
        {
            lblItem = view.FindViewById<TextView>(Resource.Id.lblItem);
            // The item label is set once and is not bound, so later changes to ItemNo or ItemDesc
            // do not show; for example, item "A1" with description "Drill" reads "A1 - Drill".
            lblItem.Text = controller.ItemNo + " - " + controller.ItemDesc;

            btnMinus = view.FindViewById<Button>(Resource.Id.btnMinus);
            btnMinus.Click += btnMinus_Click;

            txtQuantity = view.FindViewById<EditText>(Resource.Id.txtQuantity);
            bindings.Add(this.SetBinding(() => controller.Quantity, () => txtQuantity.Text, BindingMode.TwoWay));
            // The quantity starts at 1 after its binding is made, and the plus and minus handlers
            // work from this text.
            txtQuantity.Text = "1";

            btnPlus = view.FindViewById<Button>(Resource.Id.btnPlus);
            btnPlus.Click += btnPlus_Click;

			// For a unique item both step buttons are disabled, so the quantity cannot be stepped
			// from the default of 1, though the text field itself stays editable.
			if (controller.UniqueItem)
			{
				btnMinus.Enabled = false;
				btnPlus.Enabled = false;
			}

            txtContract = view.FindViewById<EditText>(Resource.Id.txtContract);
            txtContract.KeyPress += txtContract_KeyPress;
            bindings.Add(this.SetBinding(() => controller.ContNo, () => txtContract.Text, BindingMode.TwoWay));

            btnContractSearch = view.FindViewById<ImageButton>(Resource.Id.btnContractSearch);
            btnContractSearch.Click += (sender, args) =>
            {
                controller.SearchForContract(txtContract.Text);
            };

            txtCustomerCode = view.FindViewById<EditText>(Resource.Id.txtCustomerId);
            txtCustomerCode.KeyPress += txtCustomerCode_KeyPress;
            bindings.Add(this.SetBinding(() => controller.AcctNo, () => txtCustomerCode.Text, BindingMode.TwoWay));

            lblCustomerName = view.FindViewById<TextView>(Resource.Id.lblCustomerName);
            // The account name label is bound so that the name set by an account search appears
            // here.
            bindings.Add(this.SetBinding(() => controller.AcctName, () => lblCustomerName.Text, BindingMode.TwoWay));

            btnAccountSearch = view.FindViewById<ImageButton>(Resource.Id.btnAccountSearch);
            btnAccountSearch.Click += (sender, args) =>
            {
                controller.SearchForAccount(txtCustomerCode.Text);
            };

			// Only a non-unique item that is already confirmed (OK), with a previous unique-item
			// contract and an item number, looks up a contract. This runs after the contract
			// binding exists, so the result can reach txtContract.
			if (!controller.UniqueItem && controller.ItemStatus == elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire.ItemOffHireItem.StatusEnum.OK
				&& !String.IsNullOrEmpty(controller.LastUniqueItemContNo) && !String.IsNullOrEmpty(controller.ItemNo))
			{
				controller.GetNonUniqueItemContract();
			}

            txtMemo = view.FindViewById<EditText>(Resource.Id.txtMemo);
            bindings.Add(this.SetBinding(() => controller.LogMemo, () => txtMemo.Text, BindingMode.TwoWay));

            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);
            btnSave.Click += btnSave_Click;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        void btnPlus_Click(object sender, EventArgs e)
        {
            // The current text is parsed and raised by one, so "2" becomes "3".
            var quantity = txtQuantity.Text.ConvertToDouble();
            quantity = quantity + 1;
            txtQuantity.Text = quantity.ToString();
        }

        void btnMinus_Click(object sender, EventArgs e)
        {
            var quantity = txtQuantity.Text.ConvertToDouble();
            // Minus never steps below 1: "2" becomes "1", while "1" stays unchanged.
            if (quantity > 1)
            {
                quantity = quantity - 1;
                txtQuantity.Text = quantity.ToString();
            }
        }

        void txtContract_KeyPress(object sender, View.KeyEventArgs e)
        {
            // The search runs only when Enter is released, so a single press starts one search
            // instead of two for key down and key up.
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up)
            {
                controller.SearchForContract(txtContract.Text);
                KeyboardHelper.HideSoftKeyboard(Activity, txtContract);
            }
            else
            {
                // Every other key is marked as not handled, so the EditText still processes it and
                // typed characters reach the field.
                e.Handled = false;
            }
        }

        void txtCustomerCode_KeyPress(object sender, View.KeyEventArgs e)
        {
            // This works like the contract handler but searches for an account with the entered
            // customer code.
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up)
            {
                controller.SearchForAccount(txtCustomerCode.Text);
                KeyboardHelper.HideSoftKeyboard(Activity, txtCustomerCode);
            }
            else
            {
                e.Handled = false;
            }
        }

        void btnSave_Click(object sender, EventArgs e)
        {
            // The dialog title is built by inserting the scan-error label into the confirmation
            // title format string.
            var title = String.Format(GetString(Resource.String.lblSaveConfirmationDialogTitle), GetString(Resource.String.lblScanError));
            DialogHelper.ShowAreYouSure(Activity, title, (x,y) =>
            {
                // Only a confirmed dialog closes the screen; if the user declines, the form stays
                // open with its entries kept.
                CloseFragment();
            });
        }

        private void CloseFragment()
        {
            // The transaction is created before Finish, while the bound controller values still
            // hold what the user entered.
            controller.CreateTransaction();
            Activity.Finish();
        }
    }
}

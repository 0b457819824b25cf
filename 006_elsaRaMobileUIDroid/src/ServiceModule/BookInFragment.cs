/*
 * Drives the book-in form. Init wires the controller's events to dialogs, toasts and a form
 * refresh, searches an item number passed by the caller and, only if that search succeeds, applies
 * the repair flag and test code. Save copies the typed quantity, details and service level into
 * the controller's state, checks the test code, then lets the controller validate before booking
 * in. A shortage the controller allows to override becomes a yes/no question whose yes books in
 * with the override. RefreshState redraws every field from the controller's state, on the UI
 * thread when the state changes.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
    /// <summary>
    /// Item search, then the booking: service or repair, service level, test code, quantity and
    /// details, saved after the controller's checks.
    /// </summary>
    internal class BookInFragment : Fragment
    {
        public const string FragmentTag = "BookInFragment";

        private BookInController controller;
        private EditText txtItemNo;
        private TextView lblItem;
        private CheckBox chkRepair;
        private Spinner spnServiceLevel;
        private EditText txtTestCode;
        private EditText txtQuantity;
        private EditText txtDetails;
        private Button btnSave;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ServiceBookIn, container, false);
            txtItemNo = view.FindViewById<EditText>(Resource.Id.txtBookInItemNo);
            lblItem = view.FindViewById<TextView>(Resource.Id.lblBookInItem);
            chkRepair = view.FindViewById<CheckBox>(Resource.Id.chkBookInRepair);
            spnServiceLevel = view.FindViewById<Spinner>(Resource.Id.spnBookInServiceLevel);
            txtTestCode = view.FindViewById<EditText>(Resource.Id.txtBookInTestCode);
            txtQuantity = view.FindViewById<EditText>(Resource.Id.txtBookInQuantity);
            txtDetails = view.FindViewById<EditText>(Resource.Id.txtBookInDetails);
            btnSave = view.FindViewById<Button>(Resource.Id.btnBookInSave);
            view.FindViewById<Button>(Resource.Id.btnBookInSearch).Click += btnSearch_Click;
            btnSave.Click += btnSave_Click;
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            ((IFragmentActivity)Activity).InitializeFragment(this);
        }

        public void Init(BookInController controller, string itemNo, bool repair, string testCode)
        {
            this.controller = controller;
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
            controller.ShowValidationError += controller_ShowValidationError;
            // Check stock messages reuse the validation handler, so they get the same shortage
            // override question.
            controller.ShowCheckStockMessage += controller_ShowValidationError;
            controller.ShowMessage += controller_ShowMessage;
            controller.ShowItemOtherDepotQuestion += controller_ShowItemOtherDepotQuestion;
            // CheckedChange also fires when RefreshState sets Checked, so each refresh that flips
            // the box calls SetServiceOrRepair with the state's own type.
            chkRepair.CheckedChange += (sender, e) => controller.SetServiceOrRepair(e.IsChecked);

            // An item number from the caller is searched at once.
            if (!string.IsNullOrWhiteSpace(itemNo) && controller.SearchForItem(itemNo))
            {
                if (repair)
                {
                    controller.SetServiceOrRepair(true);
                }

                if (!string.IsNullOrWhiteSpace(testCode))
                {
                    controller.SetTestCode(testCode);
                }
            }

            // Runs whether or not a search happened, so the fields always start from the
            // controller's state.
            RefreshState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The controller is null when the fragment is destroyed before Init ran.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
                controller.ShowValidationError -= controller_ShowValidationError;
                controller.ShowCheckStockMessage -= controller_ShowValidationError;
                controller.ShowMessage -= controller_ShowMessage;
                controller.ShowItemOtherDepotQuestion -= controller_ShowItemOtherDepotQuestion;
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            controller.SearchForItem(txtItemNo.Text.Trim());
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Quantity and details are handed over as raw text; Validate decides whether they are
            // acceptable.
            controller.State.Quantity = txtQuantity.Text;
            controller.State.Details = txtDetails.Text;
            // SelectedItemPosition is -1 when nothing is selected, such as with an empty level
            // list; Math.Max turns that into 0.
            controller.State.ServiceLevel = Math.Max(spnServiceLevel.SelectedItemPosition, 0);

            // The code is checked before it is stored, so an invalid one leaves the previous
            // SelectedTestCode in state and Validate is not reached.
            if (!controller.IsTestCodeValid(txtTestCode.Text))
            {
                DialogHelper.ShowWarning(Activity, Resource.String.BookIn, string.Format(GetString(Resource.String.InvalidTestCode), txtTestCode.Text));
                return;
            }

            controller.State.SelectedTestCode = txtTestCode.Text;

            if (controller.Validate())
            {
                BookIn(false);
            }
        }

        private void BookIn(bool overrideShortage)
        {
            // The item number is captured before the call, so the toast shows the number as it was
            // before booking in.
            var itemNo = controller.State.ItemNo;
            controller.BookIn(overrideShortage);
            Toast.MakeText(Activity, string.Format("{0}: {1}", GetString(Resource.String.BookIn), itemNo), ToastLength.Long).Show();
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(RefreshState);
        }

        private void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            Activity?.RunOnUiThread(() => Toast.MakeText(Activity, Resource.String.NoItemsMatchedTheSearch, ToastLength.Long).Show());
        }

        /// <summary>
        /// The message is the common string named after the check that failed; a shortage the
        /// user may override asks before booking in anyway.
        /// </summary>
        private void controller_ShowValidationError(object sender, ValidationErrorEventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                // The enum value's name is the key into the common strings; when no string has
                // that name, the name itself is shown.
                var message = Strings.ResourceManager.GetString(e.MessageEnum.ToString()) ?? e.MessageEnum.ToString();
                if (e.AllowShortageOverride)
                {
                    // Yes books in again with overrideShortage true; No does nothing and leaves
                    // the form as it was.
                    DialogHelper.ShowYesNo(Activity, GetString(Resource.String.BookIn), message, () => BookIn(true), () => { });
                }
                else
                {
                    DialogHelper.ShowWarning(Activity, Resource.String.BookIn, message);
                }
            });
        }

        private void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            Activity?.RunOnUiThread(() => DialogHelper.ShowWarning(Activity, Resource.String.BookIn, e.Message));
        }

        private void controller_ShowItemOtherDepotQuestion(object sender, ItemOtherDepotContinueQuestionEventArgs e)
        {
            Activity?.RunOnUiThread(() => DialogHelper.ShowWarning(Activity, e.Title, e.Message));
        }

        private void RefreshState()
        {
            var state = controller.State;
            // Only the BookIn state has an item loaded; in any other state the item label is blank
            // and the repair box and Save are disabled.
            var booking = state.State == BookInFormState.StateEnum.BookIn;
            txtItemNo.Text = state.SearchText;
            lblItem.Text = booking ? string.Format("{0} {1}", state.ItemNo, state.ItemDesc1) : string.Empty;
            chkRepair.Enabled = booking;
            chkRepair.Checked = state.Type == BookInController.TypeRepair;
            // The adapter gets a copy of the level list, so later changes to ServiceLevelList
            // don't alter the shown entries until the next refresh.
            spnServiceLevel.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, new System.Collections.Generic.List<string>(state.ServiceLevelList));
            // The saved index is applied only when it lies inside the list; for example, index 3
            // with two levels leaves the spinner where the new adapter put it.
            if (state.ServiceLevel < state.ServiceLevelList.Count)
            {
                spnServiceLevel.SetSelection(state.ServiceLevel);
            }
            txtTestCode.Text = state.SelectedTestCode;
            txtQuantity.Text = state.Quantity;
            txtQuantity.Enabled = state.EnableQuantity;
            txtDetails.Text = state.Details;
            btnSave.Enabled = booking;
        }
    }
}

/*
 * Marked obsolete, this list fragment lets the user build a purchase-order request inside the job
 * wizard. All field values live in the controller's form state: RefreshState copies them into the
 * controls, and UpdateState copies the controls back before saving or validating. Init must run
 * after OnCreateView, because it uses the reason spinner and the list found during view setup.
 * Changing the reason goes to the controller, which drives which panel is shown. The request
 * itself is sent through JobWizardTaskFragment, and only after the controller validates it.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NLog;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    [Obsolete]
    public class POFragment : ListFragment
    {
        private JobWizardController controller;
        private AllocationAdapter adapter;
        private Spinner spiPOReason;
        private EditText txtComment;
        private LinearLayout layUnknown;
        private CheckBox chkManagerAway;
        private EditText txtItem;
        private EditText txtDescription;
        private EditText txtEstimateCost;
        private EditText txtNotes;
        private EditText txtQuantity;
        private Button btnPlus;
        private Button btnMinus;
        private Button btnRequestPO;

        public const string FragmentTag = "POFragment";

        /// <summary>
        /// Subscribes to the controller only when the controller changes, so the refresh handler is
        /// not attached twice. The list adapter and the reason spinner adapter are built again on
        /// every call.
        /// </summary>
        public void Init(JobWizardController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += this.controller_FormStateChanged;
            }

            // Loads the allocation list with the controller's PO parts.
            this.adapter = new AllocationAdapter(this.Activity, this.controller.GetPOParts());
            ListAdapter = this.adapter;
            this.ListView.Divider = null;
            // The spinner uses the controller's reason list as its entries, so a spinner position
            // is the reason index held in CurrentPOReasonSelected.
            this.spiPOReason.Adapter = this.GetSpinnerAdapter();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (this.Activity is IFragmentActivity)
            {
                ((IFragmentActivity)this.Activity).InitializeFragment(this);
            }

            // Enables long-press context menus on the allocation list.
            this.RegisterForContextMenu(this.ListView);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.POFragment, container, false);
            this.SetupControls(v);
            return v;
        }

        public override void OnPause()
        {
            base.OnPause();
            // Controls are copied into state before SaveState, so the saved state reflects what is
            // on screen.
            this.UpdateState();
            this.controller.SaveState();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Posted to the UI thread like controller-driven refreshes, and skipped once the
            // fragment is detached.
            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() => this.RefreshState());
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (this.controller != null)
            {
                this.controller.FormStateChanged -= this.controller_FormStateChanged;
            }
        }

        /// <summary>
        /// Finds every control and wires the buttons. The item number field is read-only, so its
        /// text comes only from state.
        /// </summary>
        private void SetupControls(View v)
        {
            this.spiPOReason = v.FindViewById<Spinner>(Resource.Id.spiPOReason);
            this.spiPOReason.ItemSelected += this.spiPOReason_ItemSelected;
            this.txtComment = v.FindViewById<EditText>(Resource.Id.txtPOComments);
            this.chkManagerAway = v.FindViewById<CheckBox>(Resource.Id.chkPOManagerAway);
            this.layUnknown = v.FindViewById<LinearLayout>(Resource.Id.layUnknown);
            this.txtItem = v.FindViewById<EditText>(Resource.Id.txtItemNo);
            this.txtItem.Enabled = false;
            this.txtDescription = v.FindViewById<EditText>(Resource.Id.txtItemDescription);
            this.txtEstimateCost = v.FindViewById<EditText>(Resource.Id.txtEstimateCost);
            this.txtNotes = v.FindViewById<EditText>(Resource.Id.txtNotes);
            this.txtQuantity = v.FindViewById<EditText>(Resource.Id.txtItemQuantity);
            this.btnPlus = v.FindViewById<Button>(Resource.Id.btnPORequestAdd);
            this.btnMinus = v.FindViewById<Button>(Resource.Id.btnPORequestRemove);
            this.btnRequestPO = v.FindViewById<Button>(Resource.Id.btnRequestPO);

            this.btnRequestPO.Click += this.btnPORequest_Click;
            this.btnMinus.Click += this.btnMinus_Click;
            this.btnPlus.Click += this.btnPlus_Click;
        }

        private void spiPOReason_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Each reason change is passed to the controller as a position.
            this.controller.SetPOReason(this.spiPOReason.SelectedItemPosition);
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() => this.RefreshState());
            }
        }

        /// <summary>
        /// Draws the state onto the controls. It does nothing until the view exists.
        /// </summary>
        private void RefreshState()
        {
            if (this.View != null)
            {
                // manage the available controlls based on the selected reaosn
                if (this.controller.State.CurrentPOReasonSelected == 2)
                {
                    this.adapter.UpdateItems(new System.Collections.Generic.List<JobWizardFormStateAllocation>());
                    this.layUnknown.Visibility = ViewStates.Visible;
                    this.ListView.Visibility = ViewStates.Gone;
                }
                else
                {
                    this.adapter.UpdateItems(this.controller.GetPOParts());
                    this.layUnknown.Visibility = ViewStates.Gone;
                    this.ListView.Visibility = ViewStates.Visible;
                }

                this.chkManagerAway.Checked = this.controller.State.CurrentManagerAway;
                this.txtComment.Text = this.controller.State.CurrentPOComment;
                // Sets the spinner to the stored reason index without animation.
                this.spiPOReason.SetSelection(this.controller.State.CurrentPOReasonSelected, false);
                this.txtQuantity.Text = this.controller.State.CurrentPOQuantity;
                this.txtDescription.Text = this.controller.State.CurrentPODescription;
                this.txtEstimateCost.Text = this.controller.State.CurrentPOEstimateCost;
                this.txtItem.Text = this.controller.State.CurrentPOItemNo;
                this.txtNotes.Text = this.controller.State.CurrentPONotes;
            }
        }

        /// <summary>
        /// Reads every control back into controller state. It is called before saving and before
        /// validation.
        /// </summary>
        private void UpdateState()
        {
            this.controller.State.CurrentManagerAway = this.chkManagerAway.Checked;
            this.controller.State.CurrentPOComment = this.txtComment.Text;
            this.controller.State.CurrentPOReasonSelected = this.spiPOReason.SelectedItemPosition;
            this.controller.State.CurrentPOQuantity = this.txtQuantity.Text;
            this.controller.State.CurrentPOItemNo = this.txtItem.Text;
            this.controller.State.CurrentPODescription = this.txtDescription.Text;
            this.controller.State.CurrentPOEstimateCost = this.txtEstimateCost.Text;
            this.controller.State.CurrentPOQuantity = this.txtQuantity.Text;
            this.controller.State.CurrentPONotes = this.txtNotes.Text;
        }

        private ISpinnerAdapter GetSpinnerAdapter()
        {
            // Turns the controller's reason list into the spinner's entries.
            string[] reasons = this.controller.GetPOReasonList().ToArray();

            ArrayAdapter<string> spinnerArrayAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, reasons);
            spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            return spinnerArrayAdapter;
        }

        private void btnPlus_Click(object sender, EventArgs e)
        {
            this.ChangeQuantity(1);
        }

        /// <summary>
        /// Creates the request only if validation returns Success. Otherwise one warning is shown per
        /// failure, and unknown results are ignored.
        /// </summary>
        private void btnPORequest_Click(object sender, EventArgs e)
        {
            // State is updated first, so validation checks the values on screen and not those from
            // the last pause.
            this.UpdateState();

            var invalidPOMessage = this.controller.ValidatePORequest();
            if (invalidPOMessage == JobWizardController.InvalidPOMessage.Success)
            {
                TaskFragment.GetFragment<JobWizardTaskFragment>(this.FragmentManager, "JobWizardTaskFragment").CreatePORequest();
            }
            else
            {
                // Both quantity failures share a single warning.
                switch (invalidPOMessage)
                {
                    case JobWizardController.InvalidPOMessage.NoQuantity:
                    case JobWizardController.InvalidPOMessage.QuantityMustBeGreaterThan0:
                        DialogHelper.ShowWarning(this.Activity, string.Empty, this.Activity.Resources.GetString(Resource.String.WarningAllocationZeroError));
                        break;
                    case JobWizardController.InvalidPOMessage.NoPOItems:
                        DialogHelper.ShowWarning(this.Activity, string.Empty, this.Activity.Resources.GetString(Resource.String.WarningSelectItemError));
                        break;
                    case JobWizardController.InvalidPOMessage.NoDescription:
                        DialogHelper.ShowWarning(this.Activity, string.Empty, this.Resources.GetString(Resource.String.WarningNotAprioriError));
                        break;
                    case JobWizardController.InvalidPOMessage.NoEstimateCost:
                        DialogHelper.ShowWarning(this.Activity, string.Empty, this.Resources.GetString(Resource.String.WarningZeroEstimateCostError));
                        break;
                    default:
                        break;
                }
            }
        }

        private void btnMinus_Click(object sender, EventArgs e)
        {
            this.ChangeQuantity(-1);
        }

        /// <summary>
        /// Adds change to the parsed quantity and writes it back only if the result is still above
        /// zero, so the minus button cannot go below 1. For example, "3" and -1 gives "2", while
        /// "1" and -1 leaves the text unchanged.
        /// </summary>
        private void ChangeQuantity(double change)
        {
            double quantity = this.txtQuantity.Text.ConvertToDouble();
            quantity += change;
            if (quantity > 0)
            {
                this.txtQuantity.Text = quantity.ToString();
            }
        }

        /// <summary>
        /// Draws each allocation as a row with item code, supplier, estimated cost and quantity.
        /// </summary>
        private class AllocationAdapter : ModelAdapter<JobWizardFormStateAllocation>
        {
            public AllocationAdapter(Activity context, System.Collections.Generic.List<JobWizardFormStateAllocation> items)
                : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View row = this.GetLayout(convertView, Resource.Layout.POItemRow);
                JobWizardFormStateAllocation item = this[position];
                // Part allocations show their part number with the "Part" label. All other
                // allocation types show the item number with the "Item" label. The supplier, cost
                // and quantity lines are the same in both cases.
                if (item.AllocationType == WorksOrderAllocation.TypeEnum.Part)
                {
                    row.FindViewById<TextView>(Resource.Id.txtItemRowItemCode).Text = item.PartNumber + " - " + this.cdt.Resources.GetString(Resource.String.Part);
                    row.FindViewById<TextView>(Resource.Id.txtItemRowSupplier).Text = this.cdt.Resources.GetString(Resource.String.Supplier) + ": " + item.Supplier;
                    row.FindViewById<TextView>(Resource.Id.txtItemRowEstimateCost).Text = this.cdt.Resources.GetString(Resource.String.Cost) + ": " + item.Price.ToString();
                    row.FindViewById<TextView>(Resource.Id.txtItemRowQuantity).Text = item.Quantity.ToString();
                }
                else
                {
                    row.FindViewById<TextView>(Resource.Id.txtItemRowItemCode).Text = item.ItemNo + " - " + this.cdt.Resources.GetString(Resource.String.Item);
                    row.FindViewById<TextView>(Resource.Id.txtItemRowSupplier).Text = this.cdt.Resources.GetString(Resource.String.Supplier) + ": " + item.Supplier;
                    row.FindViewById<TextView>(Resource.Id.txtItemRowEstimateCost).Text = this.cdt.Resources.GetString(Resource.String.Cost) + ": " + item.Price.ToString();
                    row.FindViewById<TextView>(Resource.Id.txtItemRowQuantity).Text = item.Quantity.ToString();
                }

                return row;
            }
        }
    }
}

/*
 * Shows the loaded contract, the operated item and the contract's other items, and starts the
 * travel process as driver or passenger through the ContractJobController. The host activity
 * passes the controller in through Init from OnActivityCreated, and each FormStateChanged event
 * redraws the labels on the UI thread. Both start buttons work only while the state is
 * ContractLoaded.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.QTimesheets;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
    /// <summary>
    /// The contract, the user's item, the operated item and the other items on the contract; the
    /// day starts here as driver or passenger.
    /// </summary>
    class ContractHeaderFragment : Fragment
    {
        private ContractJobController controller;

        private TextView lblContract;
        private TextView lblContractAccount;
        private TextView lblContractSite;
        private TextView lblOperatedItem;
        private TextView lblOtherItems;
        private Button btnTravelDriver;
        /// <summary>
        /// Protected, unlike the other views, so a subclass can reach the passenger button.
        /// </summary>
        protected Button btnTravelPassenger;

        public virtual void Init(ContractJobController controller)
        {
            // Subscribes only when a different controller arrives, which avoids a duplicate
            // handler; the screen is redrawn on every call.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.qtimesheets_contract_header, container, false);
            lblContract = v.FindViewById<TextView>(Resource.Id.lblContract);
            lblContractAccount = v.FindViewById<TextView>(Resource.Id.lblContractAccount);
            lblContractSite = v.FindViewById<TextView>(Resource.Id.lblContractSite);
            lblOperatedItem = v.FindViewById<TextView>(Resource.Id.lblOperatedItem);
            lblOtherItems = v.FindViewById<TextView>(Resource.Id.lblOtherItems);
            btnTravelDriver = v.FindViewById<Button>(Resource.Id.btnTravelDriver);
            btnTravelPassenger = v.FindViewById<Button>(Resource.Id.btnTravelPassenger);
            // StartProcess gets true for driver and false for passenger.
            btnTravelDriver.Click += (sender, e) => controller.StartProcess(true);
            btnTravelPassenger.Click += (sender, e) => controller.StartProcess(false);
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

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // A fragment no longer attached to an activity skips the redraw.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            var state = controller.State;
            var contract = state.Contract;

            // Each label falls back to empty text while no contract or operated item is loaded.
            lblContract.Text = contract != null ? contract.ContNo : string.Empty;
            lblContractAccount.Text = contract != null ? contract.AcctName : string.Empty;
            lblContractSite.Text = contract != null ? $"{contract.DelName} {contract.DelPostcode}" : string.Empty;
            lblOperatedItem.Text = state.OperatedItem != null ? $"{state.OperatedItem.ItemNo} {state.OperatedItem.Description}" : string.Empty;
            // One line per other contract item, for example an item "Crane" in subgroup "Lifting"
            // shows as "Crane (Lifting)"; with no items the label is empty.
            lblOtherItems.Text = string.Join("\n", controller.GetOtherContractItems().Select(x => $"{x.ItemDescription} ({x.SubGroupDescription})"));

            // In any other state both start buttons are disabled.
            var canStart = state.State == ContractJobFormState.StateEnum.ContractLoaded;
            btnTravelDriver.Enabled = canStart;
            btnTravelPassenger.Enabled = canStart;
        }
    }
}

/*
 * Shows the job's header details as text bound to the shared controller: contract, machine,
 * account, address, contact, telephone and details. The activity passes the controller in through
 * Init once OnActivityCreated runs. By then OnCreateView has already inflated the layout that
 * SetupControls searches. Bindings are kept in a list so OnDestroy can detach them.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.OperatedPlantJobController;
using elsaRa.Mobile.UI.Droid.Support;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.OperatedPlantJobActivity
{
    public class OperatedPlantJobHeaderFragment : Fragment, IInitializableFragment<OperatedPlantJobController>
    {
        /// <summary>
        /// Every binding made in SetupControls is stored here so it can be detached on destroy.
        /// </summary>
        private List<Binding> bindings = new List<Binding>();
        private OperatedPlantJobController controller;

        private View view;
        private TextView contract;
        private TextView machine;
        private TextView account;
        private TextView address;
        private TextView contact;
        private TextView telephone;
        private TextView details;

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Only OperatedPlantJobActivity supplies the controller; under any other host Init is
            // not called and the views stay unbound.
            if (this.Activity is OperatedPlantJobActivity activity)
            {
                activity.InitializeFragment(this);
            }
        }

        public void Init(OperatedPlantJobController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
            }
            // SetupControls runs on every Init call, each time looking up the views again and
            // appending seven bindings.
            SetupControls();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.OperatedPlantJob_Address, container, false);
            return view;
        }

        #region Bindings

        void SetupControls()
        {
            contract = view.FindViewById<TextView>(Resource.Id.tvContractor);
            machine = view.FindViewById<TextView>(Resource.Id.tvMachineOperative);
            account = view.FindViewById<TextView>(Resource.Id.tvAccount);
            address = view.FindViewById<TextView>(Resource.Id.tvAddress);
            telephone = view.FindViewById<TextView>(Resource.Id.tvTelephone);
            contact = view.FindViewById<TextView>(Resource.Id.tvContact);
            details = view.FindViewById<TextView>(Resource.Id.tvDetails);           



            // Each binding copies a controller property into a TextView's Text, from controller to
            // view.
            bindings.Add(this.SetBinding(() => controller.ContNo, () => contract.Text));
            bindings.Add(this.SetBinding(() => controller.Machine, () => machine.Text));
            bindings.Add(this.SetBinding(() => controller.Acct, () => account.Text));
            bindings.Add(this.SetBinding(() => controller.Address, () => address.Text));
            bindings.Add(this.SetBinding(() => controller.Telephone, () => telephone.Text));
            bindings.Add(this.SetBinding(() => controller.DelContact, () => contact.Text));
            bindings.Add(this.SetBinding(() => controller.Details, () => details.Text));

            // Runs after the bindings and uses the controller's Address as it is at this moment,
            // so the address view acts as an address link.
            TextViewHelper.SetTextAsLink(address, controller.Address, TextViewHelper.LinkType.Address);

        }
        #endregion
        public override void OnDestroy()
        {
            base.OnDestroy();
            foreach (var binding in bindings)
            {
                binding.Detach();
            }
        }
    }
}

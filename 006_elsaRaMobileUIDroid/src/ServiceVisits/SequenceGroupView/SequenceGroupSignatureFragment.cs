/*
 * Collects the customer signature for a sequence group and finishes the group through an email
 * step. Saving opens SequenceGroupEmailActivity with the recipient addresses and the group's route
 * item, contract and document numbers under request code 3. When that screen returns, the group is
 * completed through SequenceGroupTaskFragment. Once the group state is Complete, the notes, name,
 * signature and save controls are disabled.
 */
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.Core.Email;
using elsaRa.Mobile.UI.Droid.Common;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView
{
    internal class SequenceGroupSignatureFragment : SignatureFragmentCustomer<SequenceGroupController, SequenceGroupFormState>
    {
        private const int EmailRequestCode = 3;

        internal const string FragmentTag = "SignatureFragment";

        protected override bool CheckEnableControls()
        {
            return controller.State.State != SequenceGroupFormState.StateEnum.Complete;
        }

        public override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Completion starts on any return from the email screen, whatever the result code.
            if (requestCode == EmailRequestCode)
            {
                TaskFragment.GetFragment<SequenceGroupTaskFragment>(Activity.FragmentManager, SequenceGroupTaskFragment.FragmentTag).CompleteGroup();
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        protected override void StartSave()
        {
            var intent = new Android.Content.Intent(Activity, typeof(SequenceGroupEmailActivity));
            intent.PutExtra("HideSystemAddress", true);

            // The recipient list is built from the order-by email, the customer and site-visit
            // default mobile emails, and the delivery email.
            intent.PutExtra("Address1", AddressBuilder.BuildAddresses(controller.GetOrdByEmail(), 
                controller.State.SequenceGroup.CustomerDefaultMobileEmail, controller.State.SequenceGroup.SiteVisitsDefaultMobileEmail, controller.GetDeliveryEmail()));
            intent.PutExtra("routeItemRecIdKey", controller.State.SequenceGroup.FirstRouteItemRecId);
            intent.PutExtra("contractNumberKey", controller.State.SequenceGroup.ContractNumber);
            intent.PutExtra("documentNumberKey", controller.State.SequenceGroup.DocumentNumber.ToString());

            StartActivityForResult(intent, EmailRequestCode);
        }

        protected override void RefreshState()
        {
            base.RefreshState();

            // On a completed group, every editing control of the signature form is switched off
            // after the base refresh.
            if (controller.State.State == SequenceGroupFormState.StateEnum.Complete)
            {
                txtNotes.Enabled = false;
                txtPrintedName.Enabled = false;
                btnCustomerSignature.Enabled = false;
                imgCustomerSignature.Enabled = false;
                btnSave.Enabled = false;
            }
        }
    }
}

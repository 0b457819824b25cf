/*
 * Header tab for manual journeys, built on PODFragment. SetupControls hides the customer fields a
 * manual journey does not fill, such as account, contact, phone, email, VAT, instructions and
 * ordered-by. It also finds the internal and external notes fields. UpdateForm fills the number,
 * title, notes and a tappable address from the controller's ManualJourney. Then it shows notes,
 * printed name and signature from the saved proof of delivery in the read-only state, or from the
 * in-progress state otherwise. ShowPanels finally sets panel visibility from the form state.
 */
using System;
using Environment = System.Environment;

using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.POD;

namespace elsaRa.Mobile.UI.Droid.POD.Manual_Tile
{
    internal class ManualJourneyHeaderFragment : PODFragment
    {
        private TextView lblAccount;
        private TextView lblContact;
        private TextView lblTelephone;

        private LinearLayout layNotes;

        private TextView txtInternalNotes;
        private TextView txtExternalNotes;

        protected override void SetupControls(View v)
        {
            base.SetupControls(v);

            // HideControls is what looks up layNotes, so it must run before layNotes is used again
            // below.
            HideControls(v);

            txtInternalNotes = v.FindViewById<TextView>(Resource.Id.podInternalNotes);
            txtExternalNotes = v.FindViewById<TextView>(Resource.Id.podExternalNotes);

            // The notes panel was hidden in HideControls and is turned back on here. ShowPanels
            // later sets it again from the form state.
            layNotes.Visibility = ViewStates.Visible;
        }

        private void HideControls(View v)
        {
            //hide unavailable controls for ManualJourneys
            layNotes = v.FindViewById<LinearLayout>(Resource.Id.layNotes);
            layNotes.Visibility = ViewStates.Gone;

            lblAccount = v.FindViewById<TextView>(Resource.Id.lblAccount);
            lblAccount.Visibility = ViewStates.Gone;
            txtAccount.Visibility = ViewStates.Gone;

            lblContact = v.FindViewById<TextView>(Resource.Id.lblContact);
            lblContact.Visibility = ViewStates.Gone;
            txtContact.Visibility = ViewStates.Gone;

            txtAccount.Visibility = ViewStates.Gone;
            txtAccountAddress.Visibility = ViewStates.Gone;
            lblAccountAddress.Visibility = ViewStates.Gone;

            lblTelephone = v.FindViewById<TextView>(Resource.Id.lblTelephone);
            lblTelephone.Visibility = ViewStates.Gone;
            txtTelephone.Visibility = ViewStates.Gone;

            lblMobile.Visibility = ViewStates.Gone;
            txtMobile.Visibility = ViewStates.Gone;

            lblEmail.Visibility = ViewStates.Gone;
            txtEmail.Visibility = ViewStates.Gone;

            lblVatReg.Visibility = ViewStates.Gone;
            txtVatReg.Visibility = ViewStates.Gone;

            lblInstructions.Visibility = ViewStates.Gone;
            txtInstructions.Visibility = ViewStates.Gone;

            layOrderedBy.Visibility = ViewStates.Gone;
        }

        protected override void UpdateForm()
        {
            serItem.Text = controller.State.PodNoString;
            // With no ManualJourney, the title and both notes fields are set to null, which leaves
            // them empty.
            txtContract.Text = controller.State.ManualJourney?.Title;
            txtInternalNotes.Text = controller.State.ManualJourney?.InternalNotes;
            txtExternalNotes.Text = controller.State.ManualJourney?.ExternalNotes;

            Support.TextViewHelper.SetTextAsLink(txtAddress, BuildAddress(), Support.TextViewHelper.LinkType.Address);

            // The read-only state shows the values stored on the saved proof of delivery. Any
            // other state shows what is currently being entered.
            if (controller.State.State == PODFormState.StateEnum.PODLoadedReadOnly)
            {
                txtNotes.Text = controller.State.ProofOfDel.Notes;
                txtPrintedName.Text = controller.State.ProofOfDel.PrintedName;
                UpdateSignatureImage(controller.State.ProofOfDel.Signature);
            }
            else
            {
                txtNotes.Text = controller.State.Notes;
                txtPrintedName.Text = controller.State.PrintedName;
                UpdateSignatureImage(controller.State.Signature);
            }

            EnableControls();
            ShowPanels();
        }

        protected override void ShowPanels()
        {
            // Only the Search state hides the details and notes panels. The ordered-by panel stays
            // hidden in every state.
            ViewStates pendingVis = controller.State.State == PODFormState.StateEnum.Search ? ViewStates.Gone : ViewStates.Visible;
            layDetails1.Visibility = pendingVis;
            layDetails2.Visibility = pendingVis;
            layOrderedBy.Visibility = ViewStates.Gone;
            layNotes.Visibility = pendingVis;
        }
        
        /// <summary>
        /// Joins the name, four address lines and the postcode with newlines. A null part
        /// concatenates as empty, so a missing Address3 leaves a blank line. Returns an empty
        /// string when there is no manual journey.
        /// </summary>
        private string BuildAddress()
        {
            if (controller.State.ManualJourney != null)
            {
                return
                    controller.State.ManualJourney.DelName + Environment.NewLine +
                    controller.State.ManualJourney.Address1 + Environment.NewLine +
                    controller.State.ManualJourney.Address2 + Environment.NewLine +
                    controller.State.ManualJourney.Address3 + Environment.NewLine +
                    controller.State.ManualJourney.Address4 + Environment.NewLine +
                    controller.State.ManualJourney.DelPCode;
            }

            return string.Empty;
        }
    }
}

/*
 * Shows and edits one proof-of-delivery or collection record for a workshop job on Android,
 * keeping the form's data in a PODController and its State. OnCreateView inflates the layout, and
 * SetupControls binds the views and wires their click handlers. Init then stores the session and
 * controller, subscribes to controller events, applies the session-dependent layout and fills the
 * form through UpdateForm, which reruns whenever the controller raises FormStateChanged. Edited
 * text flows back into State through UpdateState on pause and before saving. A captured signature
 * comes back through OnActivityResult and is handed to the controller on the next resume.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Models;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.SignatureCapture;
using elsaRa.Mobile.UI.Droid.Support;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Text.Style;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Models;
using Android.Graphics;

namespace elsaRa.Mobile.UI.Droid.POD
{

    // DEPRECATED Not used anymore
    [Obsolete]
    public class WorkshopJourneyDetailsFragment : Fragment
    {
        /// <summary>
        /// Request codes passed to StartActivityForResult and to the search screen.
        /// OnActivityResult acts only on Signature, so results for any other code reach only the
        /// base handler.
        /// </summary>
        private enum RequestCode { Signature = 1, Barcode = 2, AdvancedSearch = 3 };

        /// <summary>
        /// Set by Init and read by SetupControlsThatRequireSession, UpdateForm and EnableControls,
        /// so Init must run before any of them.
        /// </summary>
        protected Session session;

        protected TextView txtWorkshopJob;
        protected TextView txtAccount;
        protected TextView lblAccount;
        protected TextView txtAccountAddress;
        protected TextView txtOrderType;
        protected TextView lblOrderType;
        protected TextView lblAccountAddress;
        protected TextView lblAddress;
        protected TextView txtAddress;
        protected TextView txtContact;
        protected TextView txtTelephone;
        protected TextView lblMobile;
        protected TextView txtMobile;
        protected TextView txtVatReg;
        protected TextView lblVatReg;
        protected EditText txtNotes;
        protected EditText txtPrintedName;
        protected Button btnSignature;
        protected Button btnSave;
        /// <summary>
        /// Assigned only in Init. OnPause dereferences it unconditionally, so Init must have run
        /// before the fragment first pauses.
        /// </summary>
        protected PODController controller;
        protected ImageView imgSignature;
        /// <summary>
        /// Signature bytes returned by the capture screen and not yet given to the controller. Null
        /// means nothing is pending; OnResume consumes the value and clears it.
        /// </summary>
        protected byte[] newSignature;

        protected View layDetails1;
        protected View layDetails2;
        protected CheckBox chkCustom1;

        protected TextView txtJourneyTime;
        protected TextView lblJourneyTime;

        protected LinearLayout layOrderedBy;
        protected TextView txtOrdByName, txtOrdByEmail, txtOrdByTelephone;

        protected TextView lblEmail;
        protected TextView txtEmail;

        protected TextView lblInstructions;
        protected TextView txtInstructions;

        protected LinearLayout laySetOffArrived;
        protected Button btnSetOff, btnArrived, btnBegin;
        protected TextView lblSetOffTime, lblArrivedTime, lblBeginTime;
        /// <summary>
        /// Chooses between collection and delivery contact fields and is passed to the search
        /// screen. Other branches read controller.State.PODType or controller.PodType instead, and
        /// nothing here keeps those values in step with this field.
        /// </summary>
        protected ProofOfDelType podType = ProofOfDelType.Collection;
        protected TextView txtCollectionInstructions;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // attachToRoot is false because the fragment framework attaches the returned view
            // itself.
            View view = inflater.Inflate(Resource.Layout.detail_layout_journey_workshop, container, false);


            // Binds every view field before Init can call UpdateForm, which writes to those
            // fields.
            SetupControls(view);

            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Hosts that don't implement IFragmentActivity get no callback, and the fragment is
            // then not initialised from here.
            IFragmentActivity fa = this.Activity as IFragmentActivity;
            fa?.InitializeFragment(this);

        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The raw int is cast to the enum, and only a Signature result is acted on.
            // Advanced-search results are ignored here.
            if ((RequestCode)requestCode == RequestCode.Signature)
            {
                HandleSignature(resultCode, data);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // A signature that HandleSignature stored is applied only once the fragment is
            // resumed. Clearing it afterwards stops a later resume from applying the same bytes
            // again.
            if (newSignature != null)
            {
                controller.SetSignature(newSignature);
                newSignature = null;
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // UpdateState copies notes, printed name and account into the controller first, so
            // SaveState persists what is currently on screen rather than stale values.
            UpdateState();
            controller.SaveState();
        }

        public void Init(PODController controller, Session session, ProofOfDelType podType)
        {
            this.session = session;

            // Subscribing only when the controller instance changes stops a repeated Init with the
            // same controller from attaching the handlers twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
                this.controller.ShowAdvancedSearch += controller_ShowAdvancedSearch;
            }

            this.podType = podType;

            // The session-dependent visibility has to be set before UpdateForm, because
            // UpdateForm's EnableControls reads button visibility.
            SetupControlsThatRequireSession();
            UpdateForm();
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // A detached fragment has no Activity, so the event is dropped. Otherwise the refresh
            // is posted to the UI thread, since the event's thread isn't controlled here and views
            // may only be touched on that thread.
            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(new Action(() =>
                {
                    UpdateForm();
                }));
            }
        }


        /// <summary>
        /// Copies controller.State into the views. Read-only records show the saved ProofOfDel
        /// values, while live forms show the in-progress State values. Mplant products additionally
        /// get instructions, journey time and the set-off/arrived/begin steps. The method ends by
        /// recomputing which controls are enabled.
        /// </summary>
        protected virtual void UpdateForm()
        {
            txtWorkshopJob.Text = controller.State.ContNo;
            txtAccount.Text = controller.State.AccountText;
            // A Collection podType reads CollContactTelephone, and any other type reads
            // ContactTelephone. A null WorksOrder leaves the text null.
            txtTelephone.Text = podType == ProofOfDelType.Collection ? controller.State.WorksOrder?.CollContactTelephone : controller.State.WorksOrder?.ContactTelephone;
            // The contact name comes from the collection field whatever podType is.
            txtContact.Text = controller.State.WorksOrder?.CollContactName;
            txtOrderType.Text = controller.State.OrderType;

            // An empty account hides both its value and its label. No branch here makes them
            // visible again, so they stay hidden for the life of the view.
            if (string.IsNullOrEmpty(controller.State.AccountText))
            {
                txtAccount.Visibility = ViewStates.Gone;
                lblAccount.Visibility = ViewStates.Gone;
            }

            // Corporate sessions fill mobile, email and ordered-by. These views are made visible
            // or hidden in SetupControlsThatRequireSession.
            if (session.IsCorporate)
            {
                // mobile and email
                txtMobile.Text = podType == ProofOfDelType.Collection ? controller.State.WorksOrder?.CollMobileNumber : controller.State.WorksOrder?.CRMDeliveryMobile;
                txtOrdByEmail.Text = controller.GetOrdByEmailAddress();
                txtOrdByName.Text = controller.State.OrdBy;
                txtEmail.Text = podType == ProofOfDelType.Collection ? controller.State.WorksOrder?.CollEmail : controller.State.WorksOrder?.CRMDeliveryEmail;
            }

            // The VAT number is taken only from a saved ProofOfDel, never from the in-progress
            // State.
            if (controller.State.ProofOfDel != null)
            {
                txtVatReg.Text = controller.State.ProofOfDel.VatReg;
            }

            // Making collection address a link
            string address = controller.State.WorksOrder?.CollAddress ?? string.Empty;
            // The span covers the whole address, from index 0 to its length. For "1 High St" the
            // link becomes "geo:0,0?q=1 High St", with no URL encoding applied. An empty address
            // gives a zero-length span.
            var textFormatted = new SpannableString(address);
            string link = $"geo:0,0?q={address}";
            textFormatted.SetSpan(new URLSpan(link), 0, address.Length,
                SpanTypes.ExclusiveExclusive);
            txtAddress.TextFormatted = textFormatted;

            // The checkbox is restored from State only when a custom label is configured and the
            // product is Mplant.
            if (!string.IsNullOrEmpty(controller.Session.MobileSystemOptions.CustomCheckBox1) &&
                controller.Session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.MplantMobile)
            {
                chkCustom1.Checked = controller.State.CustomCheckbox1;
            }

            // so if we are viewing a past item, we want to autofill the controls with the pod data
            // instead of the temp form state info as we use this to input info
            if (controller.State.State == PODFormState.StateEnum.PODLoadedReadOnly)
            {
                // In the read-only state ProofOfDel is dereferenced without a null check, so that
                // state requires a loaded record. Setting Checked here also fires
                // chkCustom1_Click, which writes this value into State.CustomCheckbox1.
                chkCustom1.Checked = controller.State.ProofOfDel.CustomCheckBox;
                txtNotes.Text = controller.State.ProofOfDel.Notes;
                txtPrintedName.Text = controller.State.ProofOfDel.PrintedName;
                UpdateSignatureImage(controller.State.ProofOfDel.Signature);
            }
            else
            {
                // Live forms show the values typed earlier, which UpdateState stored in State.
                txtNotes.Text = controller.State.Notes;
                txtPrintedName.Text = controller.State.PrintedName;
                UpdateSignatureImage(controller.State.Signature);
            }

            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.MplantMobile)
            {

                if (controller.State.Contract != null)
                {

                    // This branch uses State.PODType rather than the podType field passed to Init.
                    if (controller.State.PODType == ProofOfDelType.Delivery)
                    {
                        // With the option on, both instructions are shown, each prefixed by its
                        // localised label, as in "<delivery label> : <text>". With it off,
                        // txtCollectionInstructions is left untouched.
                        if (session.MobileSystemOptions.SeeCollectionInstructionsOnDeliveries)
                        {
                            txtInstructions.Text =
                                $"{Resources.GetString(Resource.String.textDeliveryInstructions)} : {controller.State.Contract.DeliveryInstructions}";
                            txtCollectionInstructions.Text =
                                $"{Resources.GetString(Resource.String.textCollectionInstructions)} : {controller.State.Contract.CollectionInstructions}";
                        }
                        else
                        {
                            txtInstructions.Text = controller.State.Contract.DeliveryInstructions;
                        }

                        // The time and its label are shown only when a time exists. A null time
                        // leaves them as they were.
                        if (controller.State.Contract.DelTime != null)
                        {
                            txtJourneyTime.Text = controller.State.Contract.DelTime;
                            txtJourneyTime.Visibility = ViewStates.Visible;
                            lblJourneyTime.Visibility = ViewStates.Visible;
                        }
                    }
                    else if (controller.State.PODType == ProofOfDelType.Collection)
                    {
                        txtInstructions.Text = controller.State.Contract.CollectionInstructions;

                        if (controller.State.Contract.CollTime != null)
                        {
                            txtJourneyTime.Text = controller.State.Contract.CollTime;
                            txtJourneyTime.Visibility = ViewStates.Visible;
                            lblJourneyTime.Visibility = ViewStates.Visible;
                        }
                    }


                    // The collection address is used for the account address for both delivery and
                    // collection.
                    txtAccountAddress.Text = controller.State.WorksOrder?.CollAddress;
                }

                // The set-off/arrived/begin steps are skipped when the form was opened from a
                // journey.
                if (session.MobileSystemOptions.ShowSetOffAndArrive && !controller.fromJourney)
                {
                    if (controller.State.PODType == ProofOfDelType.Delivery ||
                        controller.State.PODType == ProofOfDelType.Collection)
                    {
                        // NullDate.nullDate marks a step as not yet recorded. A recorded step
                        // hides its button and shows its time label. An unrecorded step shows its
                        // button and hides the label. EnableControls later uses these button
                        // visibilities to work out which step is current.
                        if (controller.State.SetOffTime != NullDate.nullDate)
                        {
                            lblSetOffTime.Text =
                                $"{Resources.GetString(Resource.String.textSetOffTime)}: {controller.State.SetOffTime.ToString()}";
                            btnSetOff.Visibility = ViewStates.Gone;
                            lblSetOffTime.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            lblSetOffTime.Text =
                                $"{Resources.GetString(Resource.String.textSetOffTime)}: {NullDate.nullDate.ToString()}";
                            btnSetOff.Visibility = ViewStates.Visible;
                            lblSetOffTime.Visibility = ViewStates.Gone;
                        }

                        if (controller.State.ArrivedTime != NullDate.nullDate)
                        {
                            lblArrivedTime.Text =
                                $"{Resources.GetString(Resource.String.textArrivedTime)}: {controller.State.ArrivedTime.ToString()}";
                            btnArrived.Visibility = ViewStates.Gone;
                            lblArrivedTime.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            lblArrivedTime.Text =
                                $"{Resources.GetString(Resource.String.textArrivedTime)}: {NullDate.nullDate.ToString()}";
                            btnArrived.Visibility = ViewStates.Visible;
                            lblArrivedTime.Visibility = ViewStates.Gone;
                        }

                        if (controller.State.BeginTime != NullDate.nullDate)
                        {
                            lblBeginTime.Text =
                                $"{Resources.GetString(Resource.String.textBeginTime)}: {controller.State.BeginTime.ToString()}";
                            btnBegin.Visibility = ViewStates.Gone;
                            lblBeginTime.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            lblBeginTime.Text =
                                $"{Resources.GetString(Resource.String.textBeginTime)}: {NullDate.nullDate.ToString()}";
                            btnBegin.Visibility = ViewStates.Visible;
                            lblBeginTime.Visibility = ViewStates.Gone;
                        }
                    }
                }
            }

            // Must run after the visibility changes above, because its step gating reads the
            // buttons' visibility.
            EnableControls();
            ShowPanels();
        }

        /// <summary>
        /// Resolves each view by id from the inflated layout and attaches click handlers. It is
        /// virtual, so a subclass can bind extra views. It runs once per created view, so the
        /// handlers are attached once per view.
        /// </summary>
        protected virtual void SetupControls(View v)
        {
            txtAccountAddress = v.FindViewById<TextView>(Resource.Id.txtAccountAddress);
            lblAccountAddress = v.FindViewById<TextView>(Resource.Id.lblAccountAddress);
            txtAccount = v.FindViewById<TextView>(Resource.Id.txtAccount);
            lblAccount = v.FindViewById<TextView>(Resource.Id.lblAccount);
            txtWorkshopJob = v.FindViewById<TextView>(Resource.Id.txtWorkshopJob);
            txtOrderType = v.FindViewById<TextView>(Resource.Id.txtOrderType);
            lblOrderType = v.FindViewById<TextView>(Resource.Id.lblOrderType);
            txtAddress = v.FindViewById<TextView>(Resource.Id.txtAddress);
            lblAddress = v.FindViewById<TextView>(Resource.Id.lblAddress);
            txtContact = v.FindViewById<TextView>(Resource.Id.txtContact);
            txtTelephone = v.FindViewById<TextView>(Resource.Id.txtTelephone);
            lblMobile = v.FindViewById<TextView>(Resource.Id.lblMobile);
            txtMobile = v.FindViewById<TextView>(Resource.Id.txtMobile);
            lblVatReg = v.FindViewById<TextView>(Resource.Id.lblVatReg);
            txtVatReg = v.FindViewById<TextView>(Resource.Id.txtVatReg);
            txtNotes = v.FindViewById<EditText>(Resource.Id.txtNotes);
            txtPrintedName = v.FindViewById<EditText>(Resource.Id.txtPrintedName);
            btnSignature = v.FindViewById<Button>(Resource.Id.btnSignature);
            btnSave = v.FindViewById<Button>(Resource.Id.btnSave);
            imgSignature = v.FindViewById<ImageView>(Resource.Id.imgSignature);
            layDetails1 = v.FindViewById(Resource.Id.layDetails1);
            layDetails2 = v.FindViewById(Resource.Id.layDetails2);

            chkCustom1 = v.FindViewById<CheckBox>(Resource.Id.chkCustom1);
            txtJourneyTime = v.FindViewById<TextView>(Resource.Id.txtJourneyTime);
            lblJourneyTime = v.FindViewById<TextView>(Resource.Id.lblJourneyTime);
            lblEmail = v.FindViewById<TextView>(Resource.Id.lblEmail);
            txtEmail = v.FindViewById<TextView>(Resource.Id.txtEmail);
            lblInstructions = v.FindViewById<TextView>(Resource.Id.lblInstructions);
            txtInstructions = v.FindViewById<TextView>(Resource.Id.txtInstructions);
            txtCollectionInstructions = v.FindViewById<TextView>(Resource.Id.txtCollectionInstructions);

            layOrderedBy = v.FindViewById<LinearLayout>(Resource.Id.layOrderBy);
            txtOrdByEmail = v.FindViewById<TextView>(Resource.Id.txtOrderedByEmail);
            txtOrdByName = v.FindViewById<TextView>(Resource.Id.txtOrderedByName);

            laySetOffArrived = v.FindViewById<LinearLayout>(Resource.Id.laySetOffArrived);
            btnSetOff = v.FindViewById<Button>(Resource.Id.btnSetOff);
            lblSetOffTime = v.FindViewById<TextView>(Resource.Id.lblSetOffTime);
            btnArrived = v.FindViewById<Button>(Resource.Id.btnArrivedTime);
            lblArrivedTime = v.FindViewById<TextView>(Resource.Id.lblArrivedTime);
            btnBegin = v.FindViewById<Button>(Resource.Id.btnBegin);
            lblBeginTime = v.FindViewById<TextView>(Resource.Id.lblBeginTime);


            btnSignature.Click += btnSignature_Click;
            btnSave.Click += btnSave_Click;
            imgSignature.Click += imgSignature_Click;
            txtAddress.Click += txtAddress_Click;
            btnSetOff.Click += btnSetOff_Click;
            btnArrived.Click += btnArrived_Click;
            btnBegin.Click += btnBegin_Click;
        }

        /// <summary>
        /// Decides which inputs are editable from the form state. For office sessions using
        /// set-off/arrive, it then lets only the next unrecorded step proceed.
        /// </summary>
        protected void EnableControls()
        {
            // As this page is showing, the form must be in a new state unless a past record is viewed
            if (controller.State.State != PODFormState.StateEnum.PODLoadedReadOnly)
                controller.State.State = PODFormState.StateEnum.PODLoaded;

            bool enableControls = false;
            bool enableSubmit = false;
            bool enableSave = false;
            bool enableChk = false;
            bool setOffAndArrive = false;

            // An editable form enables everything. A read-only record enables only the signature
            // button, so the saved signature can still be viewed.
            switch (controller.State.State)
            {
                case PODFormState.StateEnum.PODLoaded:
                    enableControls = true;
                    enableSubmit = true;
                    enableSave = true;
                    enableChk = true;
                    setOffAndArrive = true;
                    break;
                case PODFormState.StateEnum.PODLoadedReadOnly:
                    enableSubmit = true;
                    break;
                default:
                    break;
            }

            chkCustom1.Enabled = enableChk;
            txtNotes.Enabled = enableControls;
            txtPrintedName.Enabled = enableControls;
            btnSignature.Enabled = enableSubmit;
            btnSave.Enabled = enableSave;

            // Steps are enforced in order: set-off, then arrived, then begin. For example, once
            // set-off is recorded its button is Gone, so only Arrived is enabled. Signature and
            // save stay disabled until all three buttons are Gone.
            if (session.IsOffice && session.MobileSystemOptions.ShowSetOffAndArrive && setOffAndArrive && !controller.fromJourney)
            {
                if (controller.State.PODType == ProofOfDelType.Delivery ||
                    controller.State.PODType == ProofOfDelType.Collection)
                {
                    if (btnSetOff.Visibility == ViewStates.Visible)
                    {
                        btnSetOff.Enabled = true;
                        btnArrived.Enabled = false;
                        btnBegin.Enabled = false;
                        btnSignature.Enabled = false;
                        btnSave.Enabled = false;
                    }
                    else if (btnArrived.Visibility == ViewStates.Visible)
                    {
                        btnSetOff.Enabled = false;
                        btnArrived.Enabled = true;
                        btnBegin.Enabled = false;
                        btnSignature.Enabled = false;
                        btnSave.Enabled = false;
                    }
                    else if (btnBegin.Visibility == ViewStates.Visible)
                    {
                        btnSetOff.Enabled = false;
                        btnArrived.Enabled = false;
                        btnBegin.Enabled = true;
                        btnSignature.Enabled = false;
                        btnSave.Enabled = false;
                    }
                    else
                    {
                        btnSetOff.Enabled = false;
                        btnArrived.Enabled = false;
                        btnBegin.Enabled = false;
                        btnSignature.Enabled = enableSubmit;
                        btnSave.Enabled = enableSave;
                    }
                }
            }
        }

        /// <summary>
        /// Virtual so that a subclass can show only some of the detail panels.
        /// </summary>
        protected virtual void ShowPanels()
        {
            layDetails1.Visibility = ViewStates.Visible;
            layDetails2.Visibility = ViewStates.Visible;
        }

        protected void UpdateSignatureImage(byte[] image)
        {
            // The default shows the capture button and hides the image. A null or failed image
            // keeps this default.
            imgSignature.Visibility = ViewStates.Gone;
            btnSignature.Visibility = ViewStates.Visible;

            if (image != null)
            {
                try
                {
                    // A valid image swaps the two views, showing the signature and hiding the
                    // button. If decoding or displaying throws, the method returns and leaves the
                    // default views.
                    var bitmap = BitmapFactory.DecodeByteArray(image, 0, image.Length);
                    imgSignature.SetImageBitmap(bitmap);
                    imgSignature.Visibility = ViewStates.Visible;
                    btnSignature.Visibility = ViewStates.Gone;
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Copies editable text into State and derives the account code for the controller.
        /// </summary>
        private void UpdateState()
        {
            controller.State.Notes = txtNotes.Text;
            controller.State.PrintedName = txtPrintedName.Text;

            string tmpAcc = txtAccount?.Text ?? string.Empty;
            var index = tmpAcc.IndexOf(':');
            // The account is the text before the first colon, trimmed. "ACME01 : Acme Ltd" gives
            // "ACME01", text with no colon is trimmed whole, and a null view or null text gives an
            // empty string.
            var account = index >= 0 ? tmpAcc.Substring(0, index).Trim() : tmpAcc.Trim();

            controller.Acct = account;
        }

        private void controller_ShowAdvancedSearch(object sender, ShowAdvancedSearchEventArgs e)
        {
            // The search is started with the AdvancedSearch code, which OnActivityResult does not
            // act on.
            PODSearchActivity.ShowSearch(this, podType, (int)RequestCode.AdvancedSearch, e.SearchText);
        }

        private void SetAddressLabelText()
        {
            // Uses controller.PodType to pick a localised label for lblAddress. Types other than
            // these three leave the label unchanged.
            switch (controller.PodType)
            {
                case ProofOfDelType.Collection:
                    lblAddress.Text = Resources.GetString(Resource.String.textLblAddressCollection);
                    break;
                case ProofOfDelType.Delivery:
                    lblAddress.Text = Resources.GetString(Resource.String.textLblAddressDelivery);
                    break;
                case ProofOfDelType.Return2:
                    lblAddress.Text = Resources.GetString(Resource.String.textLblAddressFourWay);
                    break;
            }
        }

        private void ShowSignature()
        {
            var intent = new Intent(this.Activity, typeof(SignatureCapture.SignatureCapture));

            // A read-only record passes its saved signature for viewing. A live form passes the
            // current State signature plus the controller's signature text.
            if (controller.State.State == PODFormState.StateEnum.PODLoadedReadOnly)
            {
                intent.PutExtra("ReadOnly", true);
                intent.PutExtra("Image", controller.State.ProofOfDel.Signature);
            }
            else
            {
                intent.PutExtra("ReadOnly", false);
                intent.PutExtra("Image", controller.State.Signature);
                intent.PutExtra("TextKey", controller.GetSignatureText());
            }

            // The Signature request code routes the result back to HandleSignature through
            // OnActivityResult.
            StartActivityForResult(intent, (int)RequestCode.Signature);
            Console.WriteLine(controller.State);
        }

        private void HandleSignature(Result resultCode, Intent data)
        {
            byte[] signature = null;
            if (resultCode == Result.Ok)
            {
                // On Ok the bytes are only stashed, and OnResume gives them to the controller.
                // Data is dereferenced here without a null check.
                signature = data.GetByteArrayExtra("Image");
                newSignature = signature;
            }
            else
            {
                // Any non-Ok result, such as a cancel, clears the stored signature and persists
                // that change at once.
                controller.State.Signature = null;
                newSignature = null;
                controller.SaveState();
            }
        }

        private void btnSetOff_Click(object sender, EventArgs e)
        {
            // The tab selection is reset and saved before the confirmation dialog opens, so it is
            // stored whether or not the user confirms.
            controller.State.SelectedTab = 0;
            controller.SaveState();

            // Yes records the set-off time through the controller, and No does nothing.
            DialogHelper.ShowYesNo(Activity, Resources.GetString(Resource.String.textSetOffTime), Resources.GetString(Resource.String.textSafyeConfirmText), (x, y) => controller.SetSetOffArrivedTimes(PODController.PODDateType.SetOffTime), (x, y) => { });
        }

        private void btnArrived_Click(object sender, EventArgs e)
        {
            controller.State.SelectedTab = 0;
            controller.SaveState();

            // Yes records the arrived time, and No does nothing.
            DialogHelper.ShowYesNo(Activity, Resources.GetString(Resource.String.textArrivedTime), Resources.GetString(Resource.String.textSafyeConfirmText), (x, y) => controller.SetSetOffArrivedTimes(PODController.PODDateType.ArrivedTime), (x, y) => { });
        }

        private void btnBegin_Click(object sender, EventArgs e)
        {
            controller.State.SelectedTab = 0;
            controller.SaveState();

            // Yes records the begin time, and No does nothing.
            DialogHelper.ShowYesNo(Activity, Resources.GetString(Resource.String.textBeginTime), Resources.GetString(Resource.String.textSafyeConfirmText), (x, y) => controller.SetSetOffArrivedTimes(PODController.PODDateType.BeginTime), (x, y) => { });
        }

        private void txtAddress_Click(object sender, EventArgs e)
        {
            // Reads State.Address, whereas the span built in UpdateForm uses
            // WorksOrder.CollAddress. A blank address does nothing.
            if (!string.IsNullOrWhiteSpace(controller.State.Address))
            {
                var address = "geo:0,0?q=" + controller.State.Address;
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(address));
                // The map intent starts only if some app can handle it, so no
                // ActivityNotFoundException is raised on devices without a maps handler.
                if (IntentHelper.IntentExists(Activity, intent))
                {
                    StartActivity(intent);
                }
            }
        }

        private void imgSignature_Click(object sender, EventArgs e)
        {
            ShowSignature();
        }

        /// <summary>
        /// Saving order: check quantities, copy the edited text into State, commit, then close and
        /// notify. A failed quantity check stops the save before anything is written.
        /// </summary>
        private async void btnSave_Click(object sender, EventArgs e)
        {
            if (!await CheckCollectionQuantity())
                return;

            // Must come before CommitProofOfDel so the committed record holds the notes, printed
            // name and account currently on screen.
            UpdateState();

            var success = controller.CommitProofOfDel();

            if (success)
            {
                // The activity is finished with Ok only when it was started for a result.
                // Otherwise it stays open.
                if (this.Activity.CallingActivity != null)
                {
                    this.Activity.SetResult(Result.Ok);
                    this.Activity.Finish();
                }
            }

            if (success)
            {
                ((PODBase)this.Activity).CreateEmailActivity();
                controller.Reset();
            }
        }

        public async Task<bool> CheckCollectionQuantity()
        {
            // Runs on a thread-pool thread. Each State item is compared with the item of the same
            // ItemNo in the works order returned by ItemQuantityCheck.
            return await Task.Run(() =>
            {
                var orderItems = controller.State.Items;
                var worksOrder = controller.ItemQuantityCheck(controller.State.WorksOrder?.JobNo);

                List<string> messages = new List<string>();

                foreach (var stateItem in orderItems)
                {
                    var worksOrderItem =
                        worksOrder?.Items.FirstOrDefault(i => i.ItemNo == stateItem.ItemNo);

                    // Items missing from the works order, or a null works order, produce no
                    // message. For item 42 with OriginalQuantity 5 and Qty 3, the message is
                    // "Mismatch for ItemNo: 42. Expected: 3, Found: 5".
                    if (worksOrderItem != null && worksOrderItem.Qty != stateItem.OriginalQuantity)
                    {
                        messages.Add("Mismatch for ItemNo: " + stateItem.ItemNo + ". " + $"Expected: {worksOrderItem.Qty}, Found: {stateItem.OriginalQuantity}");
                    }
                }
                
                if (messages.Any())
                {
                    var fullMessage = string.Join("\n", messages);

                    // The dialog has to be shown on the UI thread because this code is running on
                    // a background thread. The JourneyDetailActivity type is passed to the dialog
                    // helper along with the joined messages.
                    this.Activity.RunOnUiThread(new Action(() =>
                    {
                        DialogHelper.ShowMessage(Activity,
                            Resources.GetString(Resource.String.textItemQuantity),
                            fullMessage + "\n Returning to Journey Detail", 
                            typeof(JourneyDetailActivity));
                    }));

                    // False tells btnSave_Click to abort the save.
                    return false;
                }

                return true;
            });
        }

        private void btnSignature_Click(object sender, EventArgs e)
        {
            // The capture screen opens only when the controller permits a signature at this point.
            if (controller.CheckSignatureAllowed())
            {
                ShowSignature();
            }
        }

        /// <summary>
        /// Applies visibility rules that depend on the session type. It runs on every Init, before
        /// UpdateForm.
        /// </summary>
        private void SetupControlsThatRequireSession()
        {
            if (session.IsCorporate)
            {
                // Corporate sessions hide the VAT number and instructions and show the ordered-by
                // block.
                lblVatReg.Visibility = ViewStates.Gone;
                txtVatReg.Visibility = ViewStates.Gone;

                // Only mplant mobile app to see vat number
                layOrderedBy.Visibility = ViewStates.Visible;
                lblInstructions.Visibility = ViewStates.Gone;
                txtInstructions.Visibility = ViewStates.Gone;
            }

            if (session.IsOffice)
            {
                if (!string.IsNullOrEmpty(session.MobileSystemOptions.CustomCheckBox1))
                {
                    chkCustom1.Visibility = ViewStates.Visible;
                    // The handler is added on every Init that reaches this line, so repeated Init
                    // calls attach it again. Each copy writes the same value, so the result
                    // doesn't change.
                    chkCustom1.CheckedChange += chkCustom1_Click;
                    chkCustom1.Text = session.MobileSystemOptions.CustomCheckBox1;
                }

                // The account-address row is shown or hidden by an option, and its label is only
                // set when it is shown.
                if (session.MobileSystemOptions.AccountAddress)
                {
                    lblAccountAddress.Visibility = ViewStates.Visible;
                    txtAccountAddress.Visibility = ViewStates.Visible;
                    SetAddressLabelText();
                }
                else
                {
                    lblAccountAddress.Visibility = ViewStates.Gone;
                    txtAccountAddress.Visibility = ViewStates.Gone;
                }

                // Office sessions hide the corporate-only fields that UpdateForm fills for
                // corporate sessions.
                lblMobile.Visibility = ViewStates.Gone;
                txtMobile.Visibility = ViewStates.Gone;
                lblEmail.Visibility = ViewStates.Gone;
                txtEmail.Visibility = ViewStates.Gone;
                layOrderedBy.Visibility = ViewStates.Gone;


                // The panel is only ever made visible here, never hidden, so the layout's default
                // applies in every other case.
                if (session.MobileSystemOptions.ShowSetOffAndArrive && !controller.fromJourney)

                {
                    if (controller.State.PODType == ProofOfDelType.Delivery ||
                        controller.State.PODType == ProofOfDelType.Collection)

                    {
                        {
                            laySetOffArrived.Visibility = ViewStates.Visible;
                        }
                    }
                }

            }
        }

        private void chkCustom1_Click(object sender, EventArgs e)
        {
            // Mirrors the checkbox into State. It also fires when UpdateForm sets Checked in code,
            // not only when the user taps it.
            if (chkCustom1.Checked)
            {
                controller.State.CustomCheckbox1 = true;
            }
            else
            {
                controller.State.CustomCheckbox1 = false;
            }
        }

        public static WorkshopJourneyDetailsFragment NewInstance(string podType)
        {
            // Stores the pod type string in the argument bundle under "PodType". The typed podType
            // field is set separately through Init.
            var workshopJourneyDetailsFragment = new WorkshopJourneyDetailsFragment();
            var bundle = new Bundle();
            bundle.PutString("PodType", podType);
            workshopJourneyDetailsFragment.Arguments = bundle;
            return workshopJourneyDetailsFragment;
        }
    }
}

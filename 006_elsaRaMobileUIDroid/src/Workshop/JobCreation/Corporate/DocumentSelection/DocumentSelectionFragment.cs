/*
 * Edit form for the one attached document held in controller.State.WSJDocuments. SetUpControls
 * finds the widgets and wires their handlers, then fills the action spinner and applies the
 * document's stored action and type. Last it adds two-way bindings, so typed text, checkbox ticks
 * and copy counts flow straight into the shared state. The type radio buttons write into state and
 * save it at once. The spinner position decides whether the copies stepper and the invoice
 * checkbox can be used. Save validates through the controller, stamps source, record id, action
 * and the amended flag, saves state and then calls saveDocumentItems. Init must run before the
 * view is set up, because every step reads the controller.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.DocumentSelection;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

using Android.Media;
using Newtonsoft.Json;
using Xamarin.Essentials;
using IO = System.IO;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.UI.Droid.Support.QuantityControl;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.DocumentSelection
{
    class DocumentSelectionFragment : MVVMFragmentBase<DocumentSelectionController>
    {
        /// <summary>
        /// Record id the document had when the controls were first filled.
        /// </summary>
        string existingRecID = string.Empty;
        #region Constants Area

        /// <summary>
        /// Hides the base tag; the activity uses this value as its fragment tag.
        /// </summary>
        public new const string FragmentTag = "DocumentSelectionFragment";

        #endregion

        #region Widgets

        private Button btnAdd, btnSave;

        private EditText txtFilename, txtFilePath;
        private CheckBox cbxAuthorisationNote, cbxAcknoledgment, cbxEstimate, cbxJobSheet, cbxCompletionNote, cbxReturnNote, cbxInvoice;
        private RadioButton radFile, radWebPage;
        private Spinner spiAction;
        private Button btnMinus;
        private Button btnPlus;
        private EditText txtCopies;
        private LinearLayout layCopies, laySearch;

        private TextView lblCopies, lblFilePath;

        private QuantityControlManager quantityManager;

        #endregion

        public override int ViewId
        {
            get { return Resource.Layout.document_selection; }
        }

        /// <summary>
        /// Stores the shared controller; it is assigned only when a different instance is passed.
        /// </summary>
        public void Init(DocumentSelectionController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
            }
        }

        protected void SetUpControlsThatNeedTheController()
        {
            // The DocumentAction enum value is used directly as the spinner position, so the enum
            // order must match the order of controller.DocumentActions.
            spiAction.SetSelection((int)controller.State.WSJDocuments.DocumentAction);

            if (controller.State.WSJDocuments.DocumentType == AttachedDocumentEnums.DocumentType.WebPage)
            {
                radWebPage.Checked = true;
                ChangeDocumentType(AttachedDocumentEnums.DocumentType.WebPage);
            }
            else
            {
                radFile.Checked = true;
                ChangeDocumentType(AttachedDocumentEnums.DocumentType.File);
                // Copies is rewritten as its integer form, and only for file documents; web pages
                // leave the copies text as bound.
                txtCopies.Text = controller.State.WSJDocuments.Copies.ConvertToInt().ToString();
            }

            existingRecID = controller.State.WSJDocuments.RecID;
        }

        /// <summary>
        /// SetUpActionSpinner must run before SetUpControlsThatNeedTheController, because the
        /// latter calls SetSelection on the spinner and that needs the adapter in place. The
        /// bindings come last, after the widgets have been primed from state.
        /// </summary>
        protected override void SetUpControls()
        {
            laySearch = view.FindViewById<LinearLayout>(Resource.Id.DS_search);
            btnAdd = view.FindViewById<Button>(Resource.Id.DS_btnAdd);
            btnSave = view.FindViewById<Button>(Resource.Id.DS_btnSave);
            txtFilename = view.FindViewById<EditText>(Resource.Id.DS_txtFileName);
            txtFilePath = view.FindViewById<EditText>(Resource.Id.DS_txtFilePath);
            lblFilePath = view.FindViewById<TextView>(Resource.Id.DS_lblFilePath);

            cbxAuthorisationNote = view.FindViewById<CheckBox>(Resource.Id.DS_cbxAuthorisation);
            cbxAcknoledgment = view.FindViewById<CheckBox>(Resource.Id.DS_cbxAcknoledge);
            cbxEstimate = view.FindViewById<CheckBox>(Resource.Id.DS_cbxEstimate);
            cbxJobSheet = view.FindViewById<CheckBox>(Resource.Id.DS_cbxJobSheet);
            cbxCompletionNote = view.FindViewById<CheckBox>(Resource.Id.DS_cbxCompletion);
            cbxReturnNote = view.FindViewById<CheckBox>(Resource.Id.DS_cbxReturn);
            cbxInvoice = view.FindViewById<CheckBox>(Resource.Id.DS_cbxInvoice);
            radFile = view.FindViewById<RadioButton>(Resource.Id.DS_radFile);
            radWebPage = view.FindViewById<RadioButton>(Resource.Id.DS_radWebPage);
            spiAction = view.FindViewById<Spinner>(Resource.Id.spiForms_DocSelection_action);
            lblCopies = view.FindViewById<TextView>(Resource.Id.DS_lblCopies);
            layCopies = view.FindViewById<LinearLayout>(Resource.Id.DS_layCopies);
            txtCopies = view.FindViewById<EditText>(Resource.Id.DS_txtEditCopies);
            btnMinus = view.FindViewById<Button>(Resource.Id.DS_btnMinus);
            btnPlus = view.FindViewById<Button>(Resource.Id.DS_btnPlus);

            btnAdd.Click += btnAdd_Click;
            btnSave.Click += btnSave_Click;
            radFile.Click += RadTypeFile_Click;
            radWebPage.Click += RadTypeWebPage_Click;
            btnPlus.Click += btnPlus_Click;
            btnMinus.Click += btnMinus_Click;

            SetUpActionSpinner();
            SetUpControlsThatNeedTheController();

            // Two-way: when btnAdd_Click sets the file name and path text boxes, these bindings
            // also copy the values into WSJDocuments.
            bindings.Add(this.SetBinding(() => controller.State.WSJDocuments.FileName, () => txtFilename.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.State.WSJDocuments.FilePath, () => txtFilePath.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.State.WSJDocuments.IsAuthorisationNote, () => cbxAuthorisationNote.Checked, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.State.WSJDocuments.IsAcknowledgment, () => cbxAcknoledgment.Checked, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.State.WSJDocuments.IsEstimate, () => cbxEstimate.Checked, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.State.WSJDocuments.IsJobSheet, () => cbxJobSheet.Checked, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.State.WSJDocuments.IsCompletionNote, () => cbxCompletionNote.Checked, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.State.WSJDocuments.IsReturnNote, () => cbxReturnNote.Checked, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.State.WSJDocuments.IsInvoice, () => cbxInvoice.Checked, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.State.WSJDocuments.Copies, () => txtCopies.Text, BindingMode.TwoWay));
        }

        private void SetUpActionSpinner()
        {
            var actions = new ArrayAdapter<string>(this.Activity, Android.Resource.Layout.SimpleSpinnerItem, controller.DocumentActions);
            actions.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spiAction.Adapter = actions;
            spiAction.ItemSelected += spiAction_ItemSelected;
            // Copies start hidden and the invoice box starts cleared until the spinner's first
            // ItemSelected event applies the real action.
            SetupCopiesLayout(false);
        }

        /// <summary>
        /// An async void handler cannot pass exceptions back to a caller, so every picker failure
        /// is caught here and shown as a toast.
        /// </summary>
        async void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                var result = await FilePicker.PickAsync();

                // PickAsync gives null when the user cancels, and the fields are then left
                // unchanged.
                if (result == null)
                    { return; }

                txtFilename.Text = result.FileName;
                txtFilePath.Text = result.FullPath;

            }
            catch (Exception excep)
            {
                // Any picker failure is reported to the user with its message.
                Toast.MakeText(this.Activity, "Error " + excep.Message, ToastLength.Long).Show();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            AttachedDocuments tempDoc = null;

            // tempDoc refers to the state object itself, so the assignments below change the
            // controller's state directly.
            tempDoc = controller.State.WSJDocuments;

            // When validation fails nothing is stamped or saved here.
            if (controller.ValidateDocument())
            {
                if (tempDoc!=null)
                {
                    tempDoc.DocumentSource = AttachedDocumentEnums.AttachedDocumentSourceCorporateEnum.WSJ;
                    // A document with no record id gets a placeholder id from the controller; an
                    // existing id is kept.
                    tempDoc.RecID = string.IsNullOrWhiteSpace(tempDoc.RecID) ? controller.GetDummyRecID() : tempDoc.RecID;
                    tempDoc.DocumentAction = (AttachedDocumentEnums.DocumentAction)spiAction.SelectedItemPosition;
                    tempDoc.DocAmended = true;
                }

                // State is saved before saveDocumentItems, so the stamped values are stored first.
                controller.SaveState(); // Save the controller state for later use.
                controller.saveDocumentItems();

            }
            
        }

        private void RadTypeFile_Click(object sender, EventArgs e)
        {
            // The type choice is saved at once, not only when Save is pressed.
            controller.State.WSJDocuments.DocumentType = AttachedDocumentEnums.DocumentType.File;
            controller.SaveState();
            ChangeDocumentType(AttachedDocumentEnums.DocumentType.File);
        }

        private void RadTypeWebPage_Click(object sender, EventArgs e)
        {
            controller.State.WSJDocuments.DocumentType = AttachedDocumentEnums.DocumentType.WebPage;
            controller.SaveState();
            ChangeDocumentType(AttachedDocumentEnums.DocumentType.WebPage);
        }

        /// <summary>
        /// Showing the copies section raises a "0" copy count to "1". Hiding it unticks and
        /// disables the invoice box, and through its binding this also sets IsInvoice to false.
        /// </summary>
        private void SetupCopiesLayout(bool showCopies)
        {
            if (showCopies)
            {
                lblCopies.Visibility = ViewStates.Visible;
                layCopies.Visibility = ViewStates.Visible;
                cbxInvoice.Enabled = true;
                if (txtCopies.Text == "0")
                {
                    txtCopies.Text = "1";
                }
            }
            else
            {
                lblCopies.Visibility = ViewStates.Gone;
                layCopies.Visibility = ViewStates.Gone;
                cbxInvoice.Checked = false;
                cbxInvoice.Enabled = false;
            }
        }

        private void spiAction_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The spinner position is cast straight to DocumentAction, the same position-to-enum
            // mapping used in SetUpControlsThatNeedTheController and btnSave_Click.
            controller.State.WSJDocuments.DocumentAction = (AttachedDocumentEnums.DocumentAction)e.Position;

            // Position 1 is the only action that shows the copies stepper and enables the invoice
            // box.
            if (e.Position == 1)
            {
                SetupCopiesLayout(true);
            }
            else
            {
                SetupCopiesLayout(false);
            }
        }

        private void btnPlus_Click(object sender, EventArgs e)
        { 
            // The copy count is raised by one only while it is below 99. For example "98" becomes
            // "99", and "99" stays as it is.
            double currButtonValue = txtCopies.Text.ConvertToDouble();
            var lowerLimit = 1;
            var upperLimit = 99;

            if (currButtonValue < upperLimit)
            {
                currButtonValue++;
                txtCopies.Text = currButtonValue.ToString();
            }
        }

        private void btnMinus_Click(object sender, EventArgs e)
        {
            // The copy count is lowered by one only while it is above 1. For example "2" becomes
            // "1", and "1" stays as it is.
            double currButtonValue = txtCopies.Text.ConvertToDouble();
            var lowerLimit = 1;
            var upperLimit = 99;

            if (currButtonValue > lowerLimit)
            {
                currButtonValue--;
                txtCopies.Text = currButtonValue.ToString();   
            }
        }

        /// <summary>
        /// Web pages hide the file-picker row, force the spinner to position 0 and lock it. When
        /// this changes the selection, spiAction_ItemSelected then hides copies. Files unlock the
        /// spinner but keep its current position.
        /// </summary>
        private void ChangeDocumentType(AttachedDocumentEnums.DocumentType docType)
        {
            if (docType == AttachedDocumentEnums.DocumentType.WebPage)
            {
                laySearch.Visibility = ViewStates.Gone;
                lblFilePath.Text = elsaRa.Mobile.Common.Resources.Strings.WebPage;
                spiAction.SetSelection(0);
                spiAction.Enabled = false;
            }
            else
            {
                laySearch.Visibility = ViewStates.Visible;
                lblFilePath.Text = elsaRa.Mobile.Common.Resources.Strings.File;
                spiAction.Enabled = true;
            }
        }
    }
}

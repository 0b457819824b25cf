/*
 * Shared signature screen for timesheet bookings. OnCreateView inflates the layout into v,
 * OnActivityCreated hands the fragment to an ElsaRaMVVMActivityBase host, and Init stores the
 * controller and wires the views to it. Notes and printed name are bound both ways, while the
 * signature bytes and the button and image visibility flow from the controller to the views.
 * Tapping the signature button or image opens the signature capture activity, and an Ok reply
 * stores the new bytes on the controller. Derived classes supply Save_Click.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments.SignatureCapture
{
    internal abstract class TimeSheetSignatureBaseFragment<TController> : Fragment, IInitializableFragment<TController>
        where TController : class, IMVVMSignatureController, IMVVMController, ITimeSignatureController
    {
        private View v;
        protected EditText txtNotes;
        protected EditText txtPrintedName;
        protected Button btnCustomerSignature;
        protected ImageView imgCustomerSignature;
        protected Button btnSave;
        protected TController controller;
        /// <summary>
        /// Request code that marks replies from the signature capture activity.
        /// </summary>
        private readonly int CustomerSignatureRequestCode = 1;

        /// <summary>
        /// Every binding made in SetupControls is kept here so OnDestroy can detach it.
        /// </summary>
        private readonly List<Binding> bindings = new List<Binding>();

        protected abstract void Save_Click(object sender, EventArgs e);

        /// <summary>
        /// SetupControls looks up views in v, so Init must run after OnCreateView has inflated the
        /// layout.
        /// </summary>
        public void Init(TController controller)
        {
            // The class constraint on TController makes this a reference comparison.
            if (this.controller != controller)
            {
                this.controller = controller;
            }

            SetupControls();
        }


        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            (Activity as ElsaRaMVVMActivityBase<TController>)?.InitializeFragment(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is inflated without attaching it to the container and is kept in v for the
            // later view lookups.
            v = inflater.Inflate(Resource.Layout.timesheet_signature, container, false);
            return v;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Detaching stops the bindings from pushing controller changes into views after the
            // fragment is destroyed.
            foreach (var b in bindings)
            {
                b.Detach();
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Replies for other request codes, and results that are not Ok, are ignored, which
            // leaves the current signature unchanged.
            if (requestCode == CustomerSignatureRequestCode)
            {
                if ((int)resultCode == (int)Result.Ok)
                {
                    HandleCustomerSignature(resultCode, data);
                }
            }
        }

        private void SetupControls()
        {
            //Relevant controls
            txtNotes = v.FindViewById<EditText>(Resource.Id.txtNotes);
            txtPrintedName = v.FindViewById<EditText>(Resource.Id.txtPrintedName);
            btnCustomerSignature = v.FindViewById<Button>(Resource.Id.btnCustomerSignature);
            imgCustomerSignature = v.FindViewById<ImageView>(Resource.Id.imgCustomerSignature);
            btnSave = v.FindViewById<Button>(Resource.Id.btnSave);

            //bindings
            bindings.Add(this.SetBinding(() => controller.SignatureNotes, () => txtNotes.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.SignatureName, () => txtPrintedName.Text, BindingMode.TwoWay));
            // Source-only binding: each change to the controller's signature bytes redraws the
            // image from them.
            bindings.Add(this.SetBinding(() => controller.CustomerSignature).WhenSourceChanges(() =>
            {
                Support.ImageHelper.SetImageViewFromBytes(imgCustomerSignature, controller.CustomerSignature);
            }));
            // BoolToVisibility turns the controller's flags into view visibility, so the
            // controller decides whether the button or the captured image is shown.
            bindings.Add(this.SetBinding(() => controller.CustomerSignatureImageVisible, () => imgCustomerSignature.Visibility)
                .ConvertSourceToTarget(Support.ValueConverters.BoolToVisibility));
            bindings.Add(this.SetBinding(() => controller.CustomerSignatureButtonVisible, () => btnCustomerSignature.Visibility)
                .ConvertSourceToTarget(Support.ValueConverters.BoolToVisibility));

            //events
            btnCustomerSignature.Click += CustomerSignatureButton_Click;
            imgCustomerSignature.Click += CustomerSignatureImage_Click;
            btnSave.Click += Save_Click;
            
            // Run once after wiring so that the flags, and through the bindings the views, match
            // the current signature before any capture.
            controller.SetSignatureControlVisibility();
        }

        private void CustomerSignatureImage_Click(object sender, EventArgs e)
        {
            ShowCustomerSignature();
        }

        private void CustomerSignatureButton_Click(object sender, EventArgs e)
        {
            ShowCustomerSignature();
        }

        private void ShowCustomerSignature()
        {
            var intent = new Intent(Activity, typeof(Droid.SignatureCapture.SignatureCapture));
            // The current signature bytes go out under "Image", and HandleCustomerSignature reads
            // the reply from the same key.
            intent.PutExtra("Image", controller.CustomerSignature);
            intent.PutExtra("TextKey", string.Empty);

            StartActivityForResult(intent, CustomerSignatureRequestCode);
        }

        private void HandleCustomerSignature(Result resultCode, Intent data)
        {
            if ((int)resultCode == (int)Result.Ok)
            {
                var image = data.GetByteArrayExtra("Image");
                controller.CustomerSignature = image;
            }
            else
            {
                controller.CustomerSignature = null;
            }
            // Visibility is recomputed after every signature change so the bound button and image
            // follow the new value.
            controller.SetSignatureControlVisibility();
        }

    }
}

/*
 * Shows a quantity control for a partial collection, capped at the controller's maximum and seeded
 * with its current quantity, and binds the control's quantity to the controller. Pressing save
 * returns Ok to the calling activity with the controller's key under ResultKey and the quantity as
 * a double under QTY, then finishes the activity.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.UI.Droid.Support.QuantityControl;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using GalaSoft.MvvmLight.Helpers;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Android.Content;

namespace elsaRa.Mobile.UI.Droid.POD
{
    class PartialCollectionFragment : MVVMFragmentBase<PartialCollectionController>
    {
        public const string ResultKey = "ResultKey";
        public const string QTY = "QTY";
        public override int ViewId
        {
            get { return Resource.Layout.podpartialcollection; }
        }
        public QuantityControlLayout QuantityControlLayout { get; private set; }
        public Button btnCollectedSave { get; private set; }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        protected override void SetUpControls()
        {
            QuantityControlLayout = view.FindViewById<QuantityControlLayout>(Resource.Id.quantityControlLayout);
            btnCollectedSave = view.FindViewById<Button>(Resource.Id.btnCollectedSave);
            btnCollectedSave.Click += BtnSave_Click;
            // The control is set up with the maximum converted to decimal and with the current
            // quantity. The binding added next carries the control's Quantity into
            // controller.Quantity, which is the value save sends back.
            QuantityControlLayout.SetUpControls((decimal?)controller.MaxQTY.ConvertToDecimal(), (decimal?)controller.Quantity);

            bindings.Add(this.SetBinding(() => QuantityControlLayout.Quantity, () => controller.Quantity));

        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            FinishActivity();
        }
        private void FinishActivity()
        {
            Intent resultIntent = new Intent();
            resultIntent.PutExtra(ResultKey, controller.Key);
            // The quantity is stored as a double, so the receiver must read it with GetDoubleExtra
            // under QTY.
            resultIntent.PutExtra(QTY, controller.Quantity.ConvertToDouble());
            Activity.SetResult(Android.App.Result.Ok, resultIntent);
            Activity.Finish();
        }
    }
}

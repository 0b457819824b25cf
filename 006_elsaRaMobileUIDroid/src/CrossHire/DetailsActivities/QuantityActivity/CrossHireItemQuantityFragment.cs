/*
 * Edits the quantity of one order line for this session. The buttons only call into the
 * controller. The screen is redrawn from the controller's values whenever it raises
 * PropertyChanged, so the controller decides the quantities and which buttons are enabled.
 */
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.QuantityActivity
{
    /// <summary>
    /// The quantity of one order line handled this session: minus, plus and save, each enabled
    /// as the controller allows.
    /// </summary>
    internal class CrossHireItemQuantityFragment : MVVMFragmentBase<CrossHireItemQuantityController>
    {
        private TextView remaining;
        private TextView quantity;
        private Button minus;
        private Button plus;
        private Button save;

        public override int ViewId => Resource.Layout.crosshire_item_quantity;

        protected override void SetUpControls()
        {
            view.FindViewById<TextView>(Resource.Id.crosshire_quantity_item_no).Text = controller.ItemNumber;
            remaining = view.FindViewById<TextView>(Resource.Id.crosshire_quantity_remaining);
            quantity = view.FindViewById<TextView>(Resource.Id.crosshire_quantity_value);
            minus = view.FindViewById<Button>(Resource.Id.crosshire_quantity_minus);
            plus = view.FindViewById<Button>(Resource.Id.crosshire_quantity_plus);
            save = view.FindViewById<Button>(Resource.Id.crosshire_quantity_save);

            // Clicks change nothing on screen directly; the resulting PropertyChanged triggers
            // Show.
            minus.Click += (s, e) => controller.Decrement();
            plus.Click += (s, e) => controller.Increment();
            save.Click += (s, e) => controller.Save();
            // Any property change redraws every field and button state, whatever the property
            // name.
            controller.PropertyChanged += (s, e) => Show();
            Show();
        }

        private void Show()
        {
            // The format "0.##" drops trailing zeros and rounds to two places, so 3 shows "3", 2.5
            // shows "2.5" and 1.256 shows "1.26".
            remaining.Text = controller.QuantityRemaining.ToString("0.##");
            quantity.Text = controller.QuantityDelivered.ToString("0.##");
            minus.Enabled = controller.AllowDecrease;
            plus.Enabled = controller.AllowIncrease;
            save.Enabled = controller.AllowSave;
        }
    }
}

using System;
using System.ComponentModel;
using System.Globalization;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.Support.QuantityControl
{
    /// <summary>
    /// A quantity field between a minus and a plus button, used in layouts as a view. Quantity
    /// never goes below zero nor above the maximum given to SetUpControls; a unique item keeps its
    /// quantity and cannot be changed. Bindings see each change through PropertyChanged.
    /// </summary>
    public class QuantityControlLayout : LinearLayout, INotifyPropertyChanged
    {
        private Button btnMinus;
        private Button btnPlus;
        private EditText txtQuantity;
        private decimal? maxQuantity;
        private decimal quantity;
        private bool unique;
        private bool updatingText;

        public QuantityControlLayout(Context context) : base(context)
        {
            Initialize(context);
        }

        public QuantityControlLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                if (quantity == value)
                {
                    return;
                }

                quantity = value;
                ShowQuantity();
                EnableButtons();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Quantity)));
            }
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                EnableButtons();
            }
        }

        /// <summary>
        /// Sets the maximum (null for none) and the starting quantity (null for zero).
        /// </summary>
        public void SetUpControls(decimal? maxQuantity, decimal? quantity, bool unique = false)
        {
            this.maxQuantity = maxQuantity;
            this.unique = unique;
            this.quantity = quantity ?? 0;
            ShowQuantity();
            EnableButtons();
        }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Horizontal;
            LayoutInflater.From(context).Inflate(Resource.Layout.QuantityControl, this, true);

            btnMinus = FindViewById<Button>(Resource.Id.btnQuantityMinus);
            btnPlus = FindViewById<Button>(Resource.Id.btnQuantityPlus);
            txtQuantity = FindViewById<EditText>(Resource.Id.txtQuantity);

            btnMinus.Click += (sender, e) => Quantity = Math.Max(quantity - 1, 0);
            btnPlus.Click += (sender, e) => Quantity = maxQuantity.HasValue ? Math.Min(quantity + 1, maxQuantity.Value) : quantity + 1;
            txtQuantity.TextChanged += TxtQuantity_TextChanged;

            ShowQuantity();
            EnableButtons();
        }

        private void TxtQuantity_TextChanged(object sender, EventArgs e)
        {
            if (updatingText)
            {
                return;
            }

            // Text that does not parse, or lies outside 0..maximum, is left for the user to correct
            // and does not change Quantity.
            if (decimal.TryParse(txtQuantity.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out var typed)
                && typed >= 0 && (!maxQuantity.HasValue || typed <= maxQuantity.Value))
            {
                updatingText = true;
                Quantity = typed;
                updatingText = false;
            }
        }

        private void ShowQuantity()
        {
            if (txtQuantity == null || updatingText)
            {
                return;
            }

            updatingText = true;
            txtQuantity.Text = quantity.ToString(CultureInfo.InvariantCulture);
            updatingText = false;
        }

        private void EnableButtons()
        {
            if (txtQuantity == null)
            {
                return;
            }

            var editable = Enabled && !unique;
            txtQuantity.Enabled = editable;
            btnMinus.Enabled = editable && quantity > 0;
            btnPlus.Enabled = editable && (!maxQuantity.HasValue || quantity < maxQuantity.Value);
        }
    }
}

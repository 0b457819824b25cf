/*
 * Manages rows of plus, minus and "all" buttons that edit numeric quantity fields, keeping their
 * combined total within an assignable quantity. The constructor wires each row's clicks and text
 * changes to private handlers. Each handler rewrites the field's text, then calls
 * EnableQuantityControls, which sums every row, enables or disables each row's buttons and then
 * the save button. Rows whose Locked flag is set keep all their buttons disabled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Widget;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

namespace elsaRa.Mobile.UI.Droid.Support.QuantityControl
{
    public class QuantityControlManager
    {
        protected readonly Button btnSave;
        /// <summary>
        /// Re-entry guard: TextViewKeyPress rewrites Text, which raises TextChanged again; while
        /// this is true, that nested call returns at once.
        /// </summary>
        private bool updatingText;
        protected List<NumberEditorControlArray> items;
        /// <summary>
        /// Upper bound on the summed row quantities; the button states and the save button are
        /// checked against it.
        /// </summary>
        protected double quantityToAssign;

        /// <summary>
        /// Leaves items and btnSave unset and wires no handlers, so a derived class must set them
        /// before EnableQuantityControls runs.
        /// </summary>
        public QuantityControlManager()
        {

        }
        public QuantityControlManager(List<NumberEditorControlArray> items, double quantityToAssign, Button btnSave)
        {
            this.items = items ?? throw new ArgumentNullException(nameof(items));
            this.quantityToAssign = quantityToAssign;
            this.btnSave = btnSave ?? throw new ArgumentNullException(nameof(btnSave));

            // Must run after items is assigned, since it subscribes to every row's controls.
            WireUpEventHandlers();
        }

        #region Event handlers

        public void RemoveDoubleDecimalInput(TextView tv)
        {
            var tvDecimalCount = tv.Text.Count(a => a == '.'); //RemoveDoubleDecimalInput

            if (tvDecimalCount > 1) //If there are more than 1 decimal number, delete the decimal, but keep the original position (ie. 12.03.2 => 12.032)
            {
                var index = tv.Text.IndexOf('.');
                tv.Text = tv.Text.Replace(".", "");
                tv.Text = tv.Text.Insert(index, ".");
            }
        }

        public void FormatDecimalInput(TextView tv, int decimalPlace = 2)
        {
            var tvDecimalCount = tv.Text.Count(a => a == '.');
            var decimalIndex = tv.Text.IndexOf('.') + 1;
            // With "3.14159" and decimalPlace 2, decimalIndex is 2 and the tail "14159" has length
            // 5, which is more than 2.
            var tvFormatted = tv.Text.Substring(decimalIndex).Length > decimalPlace;
            //FormatDecimalInput

            if (tvDecimalCount != 0 && tvFormatted) //If it exceed the decimal placement limit, clamp it to limit.
            {
                // Continuing the example, Substring(0, 4) leaves "3.14".
                tv.Text = tv.Text.Substring(0, decimalIndex + decimalPlace);
            }
        }

        public void SetQuantityLeftToAllocate(int newQtyValue)
        {
            // Button states are not recomputed here; they change on the next
            // EnableQuantityControls call.
            quantityToAssign = newQtyValue;
        }

        private void TextViewKeyPress(TextView tv)
        {
            if (updatingText)
                return;

            updatingText = true;

            var tvDecimalCount = tv.Text.Count(a => a == '.'); //RemoveDoubleDecimalInput

            if (tvDecimalCount > 1) //If there are more than 1 decimal number, delete the decimal, but keep the original position (ie. 12.03.2 => 12.032)
            {
                var index = tv.Text.IndexOf('.');
                tv.Text = tv.Text.Replace(".", "");
                tv.Text = tv.Text.Insert(index, ".");
            }

            EnableQuantityControls();
            updatingText = false;
        }

        private void AdjustQuantity(TextView tv, int adjustment)
        {
            // Text that does not parse is left unchanged, but the button states are still
            // refreshed below.
            if (double.TryParse(tv.Text, out var currentQuantity))
            {
                currentQuantity = tv.Text.ConvertToDouble();
                currentQuantity += adjustment;

                // Clamps at zero, so pressing minus on "0" gives -1 and then writes "0".
                var value = Math.Max(currentQuantity, 0);
                // Setting Text raises TextChanged, which also routes through TextViewKeyPress.
                tv.Text = value.ToString(CultureInfo.InvariantCulture);
            }

            EnableQuantityControls();
        }

        private void SetAllQuantity(TextView tv)
        {
            if (double.TryParse(tv.Text, out var currentQuantity))
            {
                // The parsed value is discarded; only the parse result decides whether the field
                // is overwritten with the full assignable quantity.
                currentQuantity = quantityToAssign;

                var value = Math.Max(currentQuantity, 0);
                tv.Text = value.ToString(CultureInfo.InvariantCulture);
            }

            EnableQuantityControls();

        }

        public virtual void EnableQuantityControls()
        {
            var totalAmount = items.Sum(a => a.Quantity);
            // Drives the plus buttons. With quantityToAssign 10 and rows of 4 and 6, the total is
            // 10, so every plus button is disabled, while minus stays enabled on both rows.
            var minusIsEnabled = totalAmount < quantityToAssign;

            foreach (var item in items)
            {
                if (item.Locked)
                {
                    item.BtnPlus.Enabled = false;
                    item.BtnMinus.Enabled = false;
                    if (item.BtnAll != null)
                        item.BtnAll.Enabled = false;
                }
                else
                {
                    item.BtnPlus.Enabled = minusIsEnabled;
                    item.BtnMinus.Enabled = item.Quantity > 0;
                    if (item.BtnAll != null)
                        item.BtnAll.Enabled = item.Quantity != quantityToAssign;
                }
            }

            EnableSave(totalAmount);
        }

        protected virtual void EnableSave(double assigned)
        {
            // Save stays enabled for any total up to and including quantityToAssign, including
            // zero.
            btnSave.Enabled = assigned <= quantityToAssign;
        }

        #endregion

        #region Private Methods

        private void WireUpEventHandlers()
        {
            foreach (var item in items)
            {
                item.BtnMinus.Click += (sender, e) => AdjustQuantity(item.TxtQty, -1);
                item.BtnPlus.Click += (sender, e) => AdjustQuantity(item.TxtQty, 1);
                item.TxtQty.TextChanged += (sender, e) => TextViewKeyPress(item.TxtQty);

                if (item.BtnAll != null)
                    item.BtnAll.Click += (sender, e) => SetAllQuantity(item.TxtQty);
            }
        }

        public void SetControlLocked(TextView txtQty, bool locked)
        {
            // Rows are matched by reference to the TextView; an unknown view changes nothing, and
            // button states are not refreshed here.
            var control = items.FirstOrDefault(i => i.TxtQty == txtQty);
            if (control != null)
            {
                control.Locked = locked;
            }
        }


        #endregion

        public class NumberEditorControlArray
        {
            public Button BtnMinus { get; set; }
            public Button BtnPlus { get; set; }
            public TextView TxtQty { get; set; }
            public Button BtnAll { get; set; }
            /// <summary>
            /// Parsed again from the field's current text on every read, so it reflects any edit
            /// immediately.
            /// </summary>
            public double Quantity => TxtQty.Text.ConvertToDouble();
            public bool Locked { get; set; } = false;
        }
    }
}

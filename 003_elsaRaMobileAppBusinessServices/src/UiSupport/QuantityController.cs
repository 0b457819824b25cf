/*
 * Keeps a decimal quantity for up and down buttons, clamped between zero and an optional maximum.
 * Each assignment to Qty invokes the notify callback, including the clamping assignments.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.UiSupport
{
    public class QuantityController
    {
        readonly Action notifyQuantityUpdate;
        decimal qty;

        public Decimal? MaxQty { get; set; }
        /// <summary>
        /// The setter notifies even when the value does not change.
        /// </summary>
        public decimal Qty
        {
            get => qty;
            set
            {
                qty = value;
                notifyQuantityUpdate();
            }
        }

        /// <summary>
        /// This constructor leaves the notify callback unset, so Qty must not be assigned on an
        /// instance built this way.
        /// </summary>
        public QuantityController()
        {
        }

        public QuantityController(Decimal? maximumQty, Action notifyQuantityUpdate, Decimal? initialQuantity = null)
        {
            this.notifyQuantityUpdate = notifyQuantityUpdate;
            this.MaxQty = maximumQty;
            // With no initial quantity, qty stays 0 and no notification is sent.
            if (initialQuantity != null)
            {
                Qty = (decimal)initialQuantity;
            }
        }

        /// <summary>
        /// With MaxQty 5, a Qty of 4 becomes 5 and a Qty of 5 stays put. With Qty 4.5, it first
        /// becomes 5.5 and is then clamped to 5, so the callback fires twice.
        /// </summary>
        public void IncrementQty()
        {
            if (MaxQty == null)
            {
                Qty += 1;
            }
            else
            {
                if (Qty != MaxQty)
                {
                    Qty += 1;

                    if (Qty > MaxQty)
                    {
                        Qty = (decimal)MaxQty;
                    }
                }
            }
        }

        /// <summary>
        /// A Qty of 0.5 first becomes -0.5 and is then raised to 0.
        /// </summary>
        public void DecrementQty()
        {
            if (Qty != 0)
            {
                Qty -= 1;

                if (Qty < 0)
                {
                    Qty = 0;
                }
            }
        }

        /// <summary>
        /// When MaxQty is null, the lifted comparison is false, so the button stays enabled.
        /// </summary>
        public bool DisableBtnIncrement()
        {
            return Qty >= MaxQty;
        }

        public bool DisableBtnDecrement()
        {
            return Qty <= 0;
        }
    }
}

/*
 * Backs a screen that picks how many of one cross-hire item are handled, using steppers bounded by
 * the ordered quantity and by what remains. The bindings base holds the item number and the
 * remaining and chosen quantities. It derives AllowIncrease, AllowDecrease and AllowSave from them
 * and raises their change events whenever the chosen quantity changes. The controller computes the
 * remaining figure at construction and reports results through createResult. Save sends the chosen
 * quantity with true, and ResetQuantities sends the negated session quantity with false.
 */
using System;
using System.Linq.Expressions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.CrossHire
{
    public abstract class CrossHireItemQuantityControllerBindings : ViewModelBase
    {
        private string itemNumber;
        private decimal quantityRemaining;
        private decimal quantityDelivered;

        public string ItemNumber
        {
            get { return itemNumber; }
            set
            {
                itemNumber = value;
                RaisePropertyChanged(() => ItemNumber);
            }
        }

        public decimal QuantityRemaining
        {
            get { return quantityRemaining; }
            set
            {
                quantityRemaining = value;
                RaisePropertyChanged(() => QuantityRemaining);
            }
        }

        public decimal QuantityDelivered
        {
            get { return quantityDelivered; }

            set
            {
                quantityDelivered = value;
                RaisePropertyChanged(() => QuantityDelivered);
                // The three Allow flags depend on quantityDelivered, so their notifications go out
                // with it and bound buttons refresh.
                RaisePropertyChanged(() => AllowIncrease);
                RaisePropertyChanged(() => AllowDecrease);
                RaisePropertyChanged(() => AllowSave);
            }
        }

        protected decimal FullQuantity { get; set; }

        protected decimal QuantityCollectedThisSession { get; set; }


        public bool AllowIncrease
        {
            get
            {
                // With 10 ordered and 4 remaining, increase is allowed at 3 but not at 4.
                return quantityDelivered < FullQuantity && quantityDelivered < quantityRemaining;
            }
        }

        public bool AllowDecrease
        {
            get
            {
                return quantityDelivered <= FullQuantity && quantityDelivered > 0;
            }
        }

        public bool AllowSave
        {
            get
            {
                // Zero is savable; with 4 remaining, choosing 5 blocks Save.
                return quantityDelivered <= quantityRemaining;
            }
        }
    }

    public class CrossHireItemQuantityController : CrossHireItemQuantityControllerBindings, IMVVMController
    {
        private readonly string recId;
        private readonly Action<string, decimal, bool> createResult;

        public CrossHireItemQuantityController(string itemNo, string recId, decimal quantityOrdered, decimal quantityDelivered,
            decimal quantityCollectedThisSession, Action<string, decimal, bool> createResult) : base()
        {
            if (string.IsNullOrWhiteSpace(itemNo))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(itemNo));
            }

            if (string.IsNullOrWhiteSpace(recId))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(recId));
            }

            ItemNumber = itemNo;
            this.recId = recId;
            FullQuantity = quantityOrdered;
            // With 10 ordered, 3 delivered and 2 collected this session, remaining is 5. The
            // quantityDelivered argument only lowers this figure; the QuantityDelivered property
            // starts at 0.
            QuantityRemaining = quantityOrdered - quantityDelivered - quantityCollectedThisSession;
            QuantityCollectedThisSession = quantityCollectedThisSession;
            this.createResult = createResult ?? throw new ArgumentNullException(nameof(createResult));
        }

        public void ResetQuantities()
        {
            // Hands back the session's amount as a negative figure with false, then returns it to
            // remaining, so remaining 5 becomes 7 and the session count 0.
            createResult(recId, -QuantityCollectedThisSession, false);
            QuantityRemaining += QuantityCollectedThisSession;
            QuantityCollectedThisSession = 0;
        }

        public void Initialise()
        {
        }

        public void Increment()
        {
            if (!AllowIncrease)
            {
                return;
            }

            QuantityDelivered += 1;

            // Matters only for fractional quantities: 2 plus 1 against an ordered 2.5 is capped at
            // 2.5.
            if (QuantityDelivered > FullQuantity)
            {
                QuantityDelivered = FullQuantity;
            }
        }

        public void Decrement()
        {
            if (!AllowDecrease)
            {
                return;
            }

            QuantityDelivered -= 1;

            // Likewise 0.5 minus 1 would give -0.5 and is set to 0.
            if (QuantityDelivered < 0)
            {
                QuantityDelivered = 0;
            }
        }

        public void Save()
        {
            // The chosen quantity is sent as it stands, not relative to the session count.
            decimal difference = QuantityDelivered;
            createResult(recId, difference, true);
        }
    }

}

namespace elsaRa.Mobile.AppBusinessServices.ProofOfDelivery
{
    using System;
    using GalaSoft.MvvmLight;
    using elsaRa.Mobile.AppBusinessServices.Interfaces;

    /// <summary>
    /// This class acts as the ViewModel for the partial collection screen
    /// </summary>
    public class PartialCollectionController : ViewModelBase, IMVVMController
    {
        /// <summary>
        /// Held as decimal while MaxQTY is double, so comparisons between them need a conversion.
        /// </summary>
        private decimal quantity;

        /// <summary>
        /// Gets the key for the item being updated.
        /// </summary>
        public string Key
        {
            // Key is fixed at construction so the screen always updates the same item.
            get;
            private set;
        }

        /// <summary>
        /// Gets Max QTY.
        /// </summary>
        public double MaxQTY
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is unique.
        /// </summary>
        public bool IsUnique
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets Quantity.
        /// </summary>
        public decimal Quantity
        {
            get
            {
                return quantity;
            }

            set
            {
                quantity = value;
                RaisePropertyChanged(() => Quantity);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartialCollectionController"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="maxQTY">The max qty.</param>
        /// <param name="IsUnique">if set to <c>IsUnique</c> item is unique </param>
        public PartialCollectionController(string key, double maxQTY, bool IsUnique)
        {
            // A null key is rejected because the result cannot be matched back to an item without
            // it.
            this.Key = key ?? throw new NullReferenceException("key");
            // MaxQTY is only stored here; no bound on Quantity is enforced in this class.
            MaxQTY = maxQTY;
            this.IsUnique = IsUnique;
        }

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        public void Initialise()
        {
        }
    }
}

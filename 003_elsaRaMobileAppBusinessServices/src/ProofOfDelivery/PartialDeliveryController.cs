namespace elsaRa.Mobile.AppBusinessServices.ProofOfDelivery
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Enums;
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.AppBusinessServices.Models;
    using elsaRa.Mobile.CommonData.Enums;
    using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
    using static elsaRa.Mobile.CommonData.Enums.StockItemEnums;
    using elsaRa.Mobile.CommonData.Models;
    using Newtonsoft.Json;

    /// <summary>
    /// PartialDeliveryController allows the user select the quantity of stock items to deliver.
    /// </summary>
    public class PartialDeliveryController
    {
        private readonly IAppServices session;
        private readonly ViewContents viewState;
        private readonly List<PODFormStateItem> accessories;
        private List<string> updatedKeys;
        private readonly IStockItemAvailabilityHelper availabilityHelper;
        private readonly Contract contract;
        private readonly double quantityAlreadyOverDelivered;
        private readonly Action<ItemAvailability> showMessage;
        private PODFormStateItem item;

        /// <summary>
        /// Initializes a new instance of the <see cref="PartialDeliveryController"/> class.
        /// </summary>
        /// <param name="session">An app services object.</param>
        /// <param name="key">The key.</param>
        /// <param name="availabilityHelper">Checks stock item availability</param>
        /// <param name="serializedContract">The JSON serialized contract</param>
        /// <param name="quantityAlreadyOverDelivered">The quantity of this item in line that has been over delivered.</param>
        /// <param name="showMessage">An action that shows an alert message.</param>
        /// <exception cref="ArgumentException">As the item could not be found.</exception>
        public PartialDeliveryController(IAppServices session, string key, IStockItemAvailabilityHelper availabilityHelper,
            string serializedContract, double quantityAlreadyOverDelivered, Action<ItemAvailability> showMessage)
        {
            // The message action is needed only when a stock check fails, but it is required up
            // front.
            this.showMessage = showMessage ?? throw new NullReferenceException("showMessage");
            // The contract supplies the dates and number used for the availability check on
            // over-delivery.
            this.contract = JsonConvert.DeserializeObject<Contract>(serializedContract);

            this.session = session ?? throw new NullReferenceException("session");
            this.availabilityHelper = availabilityHelper ?? throw new NullReferenceException("availabilityHelper");
            // The item is loaded from local form state by key; an unknown key throws below, before
            // accessories are gathered.
            this.item = session.DBApp.GetTable<PODFormStateItem>().FirstOrDefault(a => a.Key == key);
            this.quantityAlreadyOverDelivered = quantityAlreadyOverDelivered;

            if (this.item == null)
            {
                throw new ArgumentException("Invalid key");
            }

            // All accessory levels below the item are collected once here; later saves work on
            // this snapshot.
            this.accessories = GetAccessories(this.item.ContItemRecId);
            this.updatedKeys = new List<string>();
            // The view state starts from the stored quantities so reopening the screen shows
            // earlier edits.
            this.viewState = new ViewContents() { ItemNumber = this.item.ItemNo, Delivered = this.item.DeliveredQuantity, Damaged = this.item.DamagedQuantity, Unwanted = this.item.UnwantedQuantity };
        }

        /// <summary>
        /// Gets the total items to deliver.
        /// </summary>
        public double TotalToDeliver
        {
            // A null item, as after Reset, reads as zero to deliver.
            get { return this.item?.OriginalQuantity ?? 0; }
        }

        /// <summary>
        /// Requests the view update.
        /// </summary>
        /// <returns>The list of view contents</returns>
        public ViewContents RequestViewUpdate()
        {
            // Only direct accessories of the item are listed, although nested ones are held in the
            // snapshot.
            var accessories = this.accessories.Where(a => a.ParentContItemRecId == this.item.ContItemRecId)
                .Select(a => new AccessoryListItem(a.Key, a.ItemNo, a.Description, a.Type));

            // The view state is set in the constructor and never reassigned, so this null check
            // never triggers.
            if (this.viewState == null)
            {
                return null;
            }

            return new ViewContents()
            {
                ItemNumber = this.viewState.ItemNumber,
                Delivered = this.viewState.Delivered,
                Damaged = this.viewState.Damaged,
                Unwanted = this.viewState.Unwanted,
                Accessories = accessories.ToList()
            };
        }

        /// <summary>
        /// Preserves the view state.
        /// </summary>
        /// <param name="input">The quantity inputs from the view to persist in this Controller.</param>
        public void PreserveViewState(ViewQuantities input)
        {
            // The entered quantities are kept in memory only; nothing is saved until Save.
            this.viewState?.UpdateQuantities(input);
        }

        /// <summary>
        /// Adds a list of child keys that the Identity screen has updated
        /// to out internal cache of keys.
        /// </summary>
        /// <param name="childUpdatedKeysJson">The keys that need to be idnetified as edited</param>
        public void AddChildUpdateKeys(string childUpdatedKeysJson)
        {
            List<string> childKeys = JsonConvert.DeserializeObject<List<string>>(childUpdatedKeysJson);

            // Union drops duplicates, so keys reported by both this screen and a child screen
            // appear once.
            this.updatedKeys = this.updatedKeys.Union(childKeys).ToList();
        }

        /// <summary>
        /// Saves the specified state changes so those items can be re-edited later.
        /// </summary>
        /// <param name="input">The quantitiy to save for each stock item quantity type.</param>
        /// <param name="overrideStockCheck">IsOverride value to check for.</param>
        /// <returns>The outcome of saving the items that relates to the UI flow.</returns>
        public Outcome Save(ViewQuantities input, bool overrideStockCheck)
        {
            // The view state is updated first so a rejected save still keeps what the user
            // entered.
            this.viewState.UpdateQuantities(input);

            // An override skips the stock check; a failed check returns before anything is
            // written.
            if (!overrideStockCheck && !this.CheckOverDeliveredStock(input.Delivered))
            {
                return new Outcome() { Result = SaveResult.InsufficientStock };
            }

            this.item.DeliveredQuantity = input.Delivered;
            this.item.DamagedQuantity = input.Damaged;
            this.item.UnwantedQuantity = input.Unwanted;
            this.item.Override = overrideStockCheck;
            // The override flag is saved with the item so the decision to bypass the stock check
            // is recorded.
            this.session.DBApp.Save(this.item);
            this.updatedKeys.Add(this.item.Key);

            // The cascade prompts only apply when the main item quantity is exactly one; the
            // unwanted prompt is checked first so it wins when both could apply.
            if ((int)this.item.OriginalQuantity == 1 && this.accessories.Any(a => a.ContItemRecId != this.item.ContItemRecId)
                && this.accessories.All(a => a.UnwantedQuantity != this.item.UnwantedQuantity && this.item.UnwantedQuantity != 0 && input.Damaged == 0))
            {
                // The caller decides whether to run ProcessAccessories after asking the user;
                // until then accessories stay unchanged.
                return new Outcome() { Result = SaveResult.PromptToRemoveAccessories, ProcessAccessories = this.ProcessUnwantedAccessories, GetUpdatedKeysJSON = this.GetUpdatedKeysJSON };
            }

            if ((int)this.item.OriginalQuantity == 1 && this.accessories.Any(a => a.ContItemRecId != this.item.ContItemRecId)
                && this.accessories.All(a => a.DeliveredQuantity != this.item.DeliveredQuantity && this.item.DeliveredQuantity != 0 && input.Damaged == 0))
            {
                return new Outcome() { Result = SaveResult.PromptToDeliverAccessories, ProcessAccessories = this.ProcessDeliveredAccessories, GetUpdatedKeysJSON = this.GetUpdatedKeysJSON };
            }

            return new Outcome() { Result = SaveResult.Success, GetUpdatedKeysJSON = this.GetUpdatedKeysJSON };
        }

        /// <summary>
        /// Resets the controller to its initial state
        /// </summary>
        public void Reset()
        {
            // After Reset the item is null, so Save or RequestViewUpdate would fail until a new
            // controller is made.
            this.item = null;
            this.viewState.Clear();
            this.accessories.Clear();
            this.updatedKeys.Clear();
        }

        /// <summary>
        /// Recurses through every level of accessories below recId; a cycle in parent ids would
        /// recurse without end.
        /// </summary>
        private List<PODFormStateItem> GetAccessories(string recId)
        {
            if (recId == null)
            {
                throw new ArgumentNullException(nameof(recId));
            }

            var first = this.session.DBApp.GetTable<PODFormStateItem>()
                .Where(a => a.ParentContItemRecId == recId).ToList();

            var returnItems = new List<PODFormStateItem>();

            foreach (PODFormStateItem accessory in first)
            {
                var accessories = GetAccessories(accessory.ContItemRecId);

                returnItems.AddRange(accessories);
            }

            // Deeper accessories come first and direct ones last; Union removes duplicate
            // references.
            return returnItems.Union(first).ToList();
        }

        /// <summary>
        /// Every collected accessory, at any depth, becomes fully unwanted, e.g. original 4 gives
        /// unwanted 4, delivered 0, damaged 0.
        /// </summary>
        private void ProcessUnwantedAccessories()
        {
            foreach (var accessory in this.accessories)
            {
                accessory.UnwantedQuantity = accessory.OriginalQuantity;
                accessory.DeliveredQuantity = 0;
                accessory.DamagedQuantity = 0;

                this.session.DBApp.Save(accessory);
                this.updatedKeys.Add(accessory.Key);
            }
        }

        /// <summary>
        /// Every collected accessory becomes fully delivered with nothing damaged or unwanted.
        /// </summary>
        private void ProcessDeliveredAccessories()
        {
            foreach (var accessory in this.accessories)
            {
                accessory.UnwantedQuantity = 0;
                accessory.DeliveredQuantity = accessory.OriginalQuantity;
                accessory.DamagedQuantity = 0;

                this.session.DBApp.Save(accessory);
                this.updatedKeys.Add(accessory.Key);
            }
        }

        private string GetUpdatedKeysJSON()
        {
            return JsonConvert.SerializeObject(this.updatedKeys);
        }

        /// <summary>
        /// Returns true to allow the save; the check only runs for the hire product when delivered
        /// quantities may be updated.
        /// </summary>
        private bool CheckOverDeliveredStock(double quantityDelivered)
        {
            // Only apply if update delivered quantities is set to allow override
            if (session.AppSettings.ProductType == ElsaRaProductVersionEnum.Hire
                && session.MobileSystemOptions.UpdateDeliveredQuantities)
            {
                // Check if the quantity has been over delivered
                if (quantityDelivered > this.TotalToDeliver && !string.IsNullOrWhiteSpace(item.ItemNo))
                {
                    // Availability is checked for the new total plus what is already
                    // over-delivered, e.g. 3 entered plus 2 earlier checks 5.
                    var result = availabilityHelper.CheckAvailability(item.ItemNo, quantityDelivered + quantityAlreadyOverDelivered, contract.StartDate, contract.EndDate,
                        string.Empty, true, false, contract.ContNo, true);

                    // Relies on enum ordering: any value from LinkedItem to WithinLimit, or
                    // Nothing, is treated as not enough stock.
                    if (result == ItemAvailability.Nothing || (result >= ItemAvailability.LinkedItem && result <= ItemAvailability.WithinLimit))
                    {
                        showMessage(result);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The result of saving the item
        /// </summary>
        public enum SaveResult
        {
            /// <summary>
            /// Successful save
            /// </summary>
            Success,

            /// <summary>
            /// Prompt to remove accessories with the same quantity as the main item
            /// </summary>
            PromptToRemoveAccessories,

            /// <summary>
            /// Prompt to deliver accessories with the same quantity as the main item
            /// </summary>
            PromptToDeliverAccessories,

            /// <summary>
            /// No saves done, failed due to insufficient stock warning
            /// </summary>
            InsufficientStock
        }

        /// <summary>
        /// Outcomes
        /// </summary>
        public class Outcome
        {
            /// <summary>
            /// Gets or sets the result of saving the item
            /// </summary>
            public SaveResult Result { get; set; }

            /// <summary>
            /// Gets or sets the accessories
            /// </summary>
            public Action ProcessAccessories { get; set; }

            /// <summary>
            /// Gets or sets the updated keys in JSON
            /// </summary>
            public Func<string> GetUpdatedKeysJSON { get; set; }

            /// <summary>
            /// Property for override value.
            /// </summary>
            public bool Override { get; set; }
        }

        /// <summary>
        /// View contents
        /// </summary>
        public class ViewContents : ViewQuantities
        {
            /// <summary>
            /// Gets the item number
            /// </summary>
            public string ItemNumber { get; internal set; }

            /// <summary>
            /// Gets or sets the accessory list
            /// </summary>
            public List<AccessoryListItem> Accessories { get; set; }

            /// <summary>
            /// Updates the quantities
            /// </summary>
            /// <param name="input">Viewed quantities</param>
            public void UpdateQuantities(ViewQuantities input)
            {
                this.Delivered = input.Delivered;
                this.Damaged = input.Damaged;
                this.Unwanted = input.Unwanted;
            }

            /// <summary>
            /// Resets the internal quantities and item number to zero
            /// </summary>
            public void Clear()
            {
                this.Delivered = 0.0;
                this.Damaged = 0.0;
                this.Unwanted = 0.0;
                this.ItemNumber = null;
            }
        }

        /// <summary>
        /// View quantities
        /// </summary>
        public class ViewQuantities
        {
            /// <summary>
            /// Gets or sets the delivered item quantity
            /// </summary>
            public double Delivered { get; set; }

            /// <summary>
            /// Gets or sets the damaged item quantity
            /// </summary>
            public double Damaged { get; set; }

            /// <summary>
            /// Gets or sets the unwanted item quantity
            /// </summary>
            public double Unwanted { get; set; }
        }
    }
}

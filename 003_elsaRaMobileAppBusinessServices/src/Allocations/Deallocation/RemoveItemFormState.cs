/*
 * Holds the removal form's contract number, the loaded line's details, the quantity to remove and
 * the accessory flag. It also builds the event arguments that the view receives.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Deallocation
{
    public class RemoveItemFormState : ModelBase
    {
        private double quantity;

        public RemoveItemFormState()
        {
        }

        public RemoveItemFormState(string contNo)
        {
            ContNo = contNo;
        }

        [SQLite.Collation("nocase")]
        public string ContNo { get; private set; }

        [SQLite.Collation("nocase")]
        public string ItemNo { get; set; }
        public bool ItemLoaded { get; set; }
        public bool ItemUnique { get; set; }
        [SQLite.Collation("nocase")]
        public string ItemDescription { get; set; }
        /// <summary>
        /// Read-only; the value changes only through UpdateQuantity and ClearContItem.
        /// </summary>
        public double Quantity { get { return quantity; } }
        public bool RemoveAccessories { get; set; }
        public bool ContractLocked { get; set; }

        public void LoadContItem(ContractItem item)
        {
            ItemLoaded = true;
            ItemNo = item.ItemNo;
            ItemDescription = item.Description;
            UpdateQuantity(1);
            ItemUnique = item.Unique;
        }

        /// <summary>
        /// Floors the value at one, so a loaded item never holds less than one. Example: 0.5 or -2
        /// become 1, while 3 stays 3.
        /// </summary>
        public void UpdateQuantity(double newValue)
        {
            quantity = Math.Max(newValue, 1);
        }

        public void ClearContItem()
        {
            ItemLoaded = false;
            ItemNo = null;
            ItemDescription = null;
            // Zero marks a cleared form, and RemoveItem rejects it.
            quantity = 0;
            ItemUnique = false;
        }

        public RemovalStateUpdateEventArgs GenerateStateUpdatedArgs()
        {
            if (!ItemLoaded)
            {
                return new RemovalStateUpdateEventArgs();
            }

            return new RemovalStateUpdateEventArgs(ItemNo, ItemUnique, ItemDescription, Quantity);
        }
    }
}

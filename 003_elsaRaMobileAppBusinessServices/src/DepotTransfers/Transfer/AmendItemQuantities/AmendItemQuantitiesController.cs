/*
 * Holds the amend-quantity screen state for one depot transfer item, stores it through
 * session.DBApp and checks the edited quantity against a total. The item itself is not stored, so
 * SaveState copies its decimal quantity into the stored double Quantity and
 * ReloadDataFromLocalDatabase copies it back. Item must therefore already be set before a reload.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Transfer.AmendItemQuantities
{
    public class AmendItemQuantitiesController
    {    
        public readonly IAppServices session;

        public DepotTransferAmendItemQuantitiesState State { get; set; }

        public AmendItemQuantitiesController(IAppServices activitySession)
        {
            session = activitySession ?? throw new ArgumentNullException(nameof(activitySession));

            this.State = new DepotTransferAmendItemQuantitiesState();
        }

        public void GetState()
        {
            this.State = session.DBApp.LoadSingle<DepotTransferAmendItemQuantitiesState>();
        }

        public DepotTransferItem DeserializeItem(string item)
        {
            return JsonConvert.DeserializeObject<DepotTransferItem>(item);
        }

        public void ReloadDataFromLocalDatabase()
        {
            State.Item.Quantity = (decimal)State.Quantity;
        }

        public void SaveState()
        {
            // Nothing is written while no item is set.
            if (State.Item != null)
            {
                State.Quantity = Convert.ToDouble(State.Item.Quantity);
                session.DBApp.FlushSingle(State);
            }
        }

        public void Reset()
        {
            // Removes the stored row before starting over with an empty state.
            session.DBApp.Delete(State);
            State = new DepotTransferAmendItemQuantitiesState();
        }

        public enum ItemValidation { Valid, QuantityTooHigh, NegativeValue }
        /// <summary>
        /// Negative is checked first, so -1 gives NegativeValue. With TotalQuantity 10, a quantity
        /// of 12 gives QuantityTooHigh, while exactly 10 is Valid.
        /// </summary>
        public ItemValidation ValidateAllocationItem()
        {
            if (State.Item.Quantity < 0)
            {
                return ItemValidation.NegativeValue;
            }

            if (Convert.ToDouble(State.Item.Quantity) > State.TotalQuantity)
            {
                return ItemValidation.QuantityTooHigh;
            }

            return ItemValidation.Valid;
        }
    }
}

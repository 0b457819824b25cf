/*
 * Checks the current and new locations of a unique item, then queues a TransferStockLocation
 * transaction for them together with the session depot.
 */
using System;
using static elsaRa.Mobile.AppBusinessServices.Enums.Locations;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.Transfer
{
    public class TransferUniqueItemController : TranserUniqueItemsBindingProperties
    {
        private readonly IAppServices session;

        public TransferUniqueItemController(IAppServices session)
        {
            // A missing session is rejected when the controller is built, so SaveLocation can use
            // it without checks.
            this.session = session ?? throw new NullReferenceException(nameof(session));
        }

        public SaveResult SaveLocation()
        {
            // Blank means null, empty or whitespace only. If either location is blank, the method
            // returns InvalidLocation and nothing is queued.
            if (string.IsNullOrWhiteSpace(NewLocation))
            {
                return SaveResult.InvalidLocation;
            }

            if (string.IsNullOrWhiteSpace(CurrentLocation))
            {
                return SaveResult.InvalidLocation;
            }

            // There is no online branch: the transfer is always stored through SaveTransaction,
            // and Success only means it was queued.
            session.SaveTransaction(TransactionType.TransferStockLocation, new TransferStockLocationParameters
                                                                           {
                                                                               NewLocation = NewLocation,
                                                                               CurrentLocation = CurrentLocation,
                                                                               Depot = session.Depot
                                                                           });

            return SaveResult.Success;
        }
    }
}

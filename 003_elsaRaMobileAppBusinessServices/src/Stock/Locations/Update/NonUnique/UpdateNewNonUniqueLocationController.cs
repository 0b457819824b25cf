/*
 * Queues a new location for a non-unique item. It sends the item number parsed by the base class
 * and the session depot, along with the system's stock location separator.
 */
using static elsaRa.Mobile.AppBusinessServices.Enums.Locations;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.NonUnique
{
    public class UpdateNewNonUniqueLocationController : UpdateLocationControllerBase
    {
        public UpdateNewNonUniqueLocationController(string stockItem, IAppServices session) : base(stockItem, session)
        {
            // The separator is read once here, after the base constructor has parsed the item, and
            // is sent unchanged with the transaction.
            LocationSeparator = session.MobileSystemOptions.StockLocationSeparator;
        }

        public override SaveResult SaveLocation()
        {
            // Only the new location is checked; a blank one returns InvalidLocation without
            // queueing anything.
            if (string.IsNullOrWhiteSpace(NewLocation))
            {
                return SaveResult.InvalidLocation;
            }

            // The update is always stored with SaveTransaction, so Success means it was queued,
            // not that it was applied.
            session.SaveTransaction(TransactionType.NewNonUniqueStockLocationUpdate, new SaveNewNonUniqueStockLocationParameters
                                                                                     {
                                                                                         Location = NewLocation, 
                                                                                         ItemNo = itemNo, 
                                                                                         Depot = session.Depot,
                                                                                         LocationSeparator = LocationSeparator
                                                                                     });

            return SaveResult.Success;
        }
    }
}

/*
 * Queues a location change for a unique item under StockLocationUpdate, sending only the item
 * number and the new location. No depot is sent, unlike the non-unique variants.
 */
using static elsaRa.Mobile.AppBusinessServices.Enums.Locations;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.Unique
{
    public class UpdateUniqueLocationController : UpdateLocationControllerBase
    {
        public UpdateUniqueLocationController(string stockItem, IAppServices session) : base(stockItem, session)
        {
        }

        public override SaveResult SaveLocation()
        {
            // A blank new location returns InvalidLocation without queueing anything.
            if (string.IsNullOrWhiteSpace(NewLocation))
            {
                return SaveResult.InvalidLocation;
            }

            session.SaveTransaction(TransactionType.StockLocationUpdate, new SaveStockLocationParameters{Location = NewLocation, ItemNo = itemNo});

            return SaveResult.Success;
        }
    }
}

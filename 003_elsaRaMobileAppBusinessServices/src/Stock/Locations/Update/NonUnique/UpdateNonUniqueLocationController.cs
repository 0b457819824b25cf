/*
 * Queues a changed location for an existing non-unique item under NonUniqueStockLocationUpdate,
 * sending the item number, the new location and the session depot.
 */
using static elsaRa.Mobile.AppBusinessServices.Enums.Locations;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.NonUnique
{
    public class UpdateNonUniqueLocationController : UpdateLocationControllerBase
    {
        public UpdateNonUniqueLocationController(string stockItem, IAppServices session) : base(stockItem, session)
        {
        }

        public override SaveResult SaveLocation()
        {
            // A null, empty or whitespace new location returns InvalidLocation and nothing is
            // saved. The current location is not checked.
            if (string.IsNullOrWhiteSpace(NewLocation))
            {
                return SaveResult.InvalidLocation;
            }

            // Unlike the new-location variant, this transaction sends no location separator.
            session.SaveTransaction(TransactionType.NonUniqueStockLocationUpdate, new SaveNonUniqueStockLocationParameters
                                                                                  {
                                                                                      Location = NewLocation, 
                                                                                      ItemNo = itemNo, 
                                                                                      Depot = session.Depot
                                                                                  });

            return SaveResult.Success;
        }
    }
}

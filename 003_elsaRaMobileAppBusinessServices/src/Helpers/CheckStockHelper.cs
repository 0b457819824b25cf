/*
 * Asks the server whether a quantity of an item is available at the session's depot between two
 * dates, for the given order.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using static elsaRa.Mobile.CommonData.Enums.StockItemEnums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CheckStock;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using JsonConvert = Newtonsoft.Json.JsonConvert;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class CheckStockHelper
    {
        private readonly IAppServices session;

        public CheckStockHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// The result starts as AvailabilityCheckNotCompleted and stays that way when the session
        /// is offline or the transaction fails. Callers therefore get that value rather than an
        /// availability answer in those cases. On success the server's DataString is read as the
        /// ItemAvailability value.
        /// </summary>
        public ItemAvailability CheckAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, int fromDepotTransfer, int DepotTransferAllowServRep)
        {
            var itemAvailability = ItemAvailability.AvailabilityCheckNotCompleted;

            if (session.Online)
            {
                // The depot and username come from the session, not from the arguments. The two
                // depot transfer flags are passed to the server unchanged.
                var transParam = new CheckStockParametersBase
                {
                    ItemNo = itemNo,
                    Depot = session.Depot,
                    EndDate = endDate,
                    StartDate = startDate,
                    Quantity = quantity,
                    RecId = orderRecId,
                    Username = session.Userlicence.Username,
                    FromDepotTransfer = fromDepotTransfer,
                    DepotTransferAllowServRep = DepotTransferAllowServRep
                };
                var tranResult = session.ExecuteTransaction(CommonData.Enums.TransactionType.TRANS_CHECK_STOCK, transParam);

                if (tranResult.Success)
                {
                    itemAvailability = JsonConvert.DeserializeObject<ItemAvailability>(tranResult.DataString);
                }
            }

            return itemAvailability;
        }
    }
}

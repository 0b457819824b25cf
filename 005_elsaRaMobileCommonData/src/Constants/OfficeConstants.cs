/*
 * Holds office-side codes for job types, stock, contract items, routes and option types, plus two
 * workshop statuses exposed as static properties. Several names repeat CorporateConstants with the
 * same value, but its stock item type codes differ from those there.
 */
namespace elsaRa.Mobile.CommonData.Constants
{
    public class OfficeConstants
    {

        /// <summary>
        /// Job type ids 0 to 4; an unset int id reads as the item job type.
        /// </summary>
        public const int ItemJobTypeId = 0;
        public const int ServiceTypeId = 1;
        public const int RepairTypeId = 2;
        public const int BreakDownTypeId = 3;
        public const int BomTypeId = 4;

        public const decimal StockStatusAvailable = 0;

        public const int ContItemStatusAllocated = 0;
        public const int ContItemStatusHire = 1;
        public const int ContItemStatusQuoteOffice = 20;
        public const int ContItemTypeSubGroupBooking = 2;


        public const decimal StockStatusRepair = 2;
        public const decimal StockStatusService = 3;

        public const decimal StkTranTypeAdjustment = 4;
        /// <summary>
        /// Signs of stock movement, so multiplying a quantity by one gives the signed change, e.g.
        /// 5 units out becomes -5.
        /// </summary>
        public const decimal StkTranIn = 1;
        public const decimal StkTranOut = -1;
        public const int RouteItemStatusPending = 0;
        public const int RouteItemStatusComplete = 1;
        public const int RouteItemStatusMissing = 2;

        public const decimal SystemOptionType = 0;
        public const decimal UserOptionType = 1;

        public const string SaveImagesAsFiles = "SaveImagesAsFiles";
        public const string ImagesFilePath = "ImagesFilePath";

        public const decimal HistoryPendingRepair = 20;
        public const int TestResLinkedToWorkshop = 2;

        public const decimal UnavailTypeRepair = 2;




        //StockItemTypes
        public const decimal StockItemTypeSale = 1;
        public const decimal StockItemTypeScrapped = 6;
        public const decimal StockItemTypeReturned = 7;
        public const decimal StockItemTypeResource = 8;
        public const decimal StockItemTypeCustomerOwned = 9;

        public const decimal ContractSourceHire = 0;
        public const decimal ContractSourceSales = 2;

        public const decimal GoodsInHOPSuccess = 0;

        #region Static Constants

        /// <summary>
        /// A property rather than a const, so it cannot be used as a switch case label or an
        /// attribute argument. Each read returns 10, as WorkshopConstants.OfficeWrkMastWIPStatus
        /// does.
        /// </summary>
        public static int WrkMastWIPStatus
        {
            get
            {
                return 10;
            }
        }

        public static int WrkMastEnteredStatus
        {
            get
            {
                return 0;
            }
        }

        #endregion
    }
}

/*
 * Lists the outcomes a stock check can report for an item, as one enum nested in the
 * CheckStockEnums class.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class CheckStockEnums
    {
        public enum CheckStockResult
        {
            /// <summary>
            /// ItemAvailable is 0, so a result field that was never set reads as available.
            /// </summary>
            ItemAvailable = 0,
            StockItemNotFound = 1,
            NonStockItem = 2,
            UniqueAndQtyMoreThanOneOrZero = 3,
            ItemAlreadyOnContract = 4,
            NoDepotFreeStock = 5,
            NotInLoggedInDepot = 6,
            NotInLoggedInRegion = 7,
            NoStockUniqueHireMustHaveStock = 8,
            NoFreeStockMustHaveStock = 9,
            NoStockButCanOverrideShortage = 10,
            ItemAlreadyOnAnotherContract = 11,
            ItemUnavailable = 12,
            StockShortageCannotOverride = 13,
            UniqueItemMustBeInUsersDepot = 14,
            UniqueItemMustBeInUsersDepotForDepotTransfer = 15,
            ItemIsOnHire = 16,
            InsufficientStockCheckItemBooking = 17,
            InsufficientStockCheckGroupBooking = 18,
            ItemNotInCurrentLoggedInDepot = 19,
            UnknownResult = 20,
            NonUniqueAndQtyIsZero = 21,
            InsufficientStock = 22,
            /// <summary>
            /// From here on no member has an explicit value, so each is one more than the one
            /// before: this member is 23 and OKWithMessageQuantityNotAvailableButCanOrder at the
            /// end is 31. Inserting a member above this point would shift every later number.
            /// </summary>
            InsufficientStockNoSubstituteItemsAvailable,
            InsufficientStockQtyAvailableAndQtyNeeded,
            ItemNotFoundInCorrectLocation,
            ItemNotFound,
            OKWithMessageUniqueItemMustBeInUsersDepot,
            ItemAlreadyInServiceOrRepair,
            OKWithMessageQuantityLessThanMinQty,
            OKWithMessageQuantityNotAvailable,
            OKWithMessageQuantityNotAvailableButCanOrder
        }
    }
}

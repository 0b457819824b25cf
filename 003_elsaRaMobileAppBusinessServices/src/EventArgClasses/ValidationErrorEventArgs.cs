/*
 * Describes a validation failure. It holds the message to show from ValidationErrorMessage,
 * whether a shortage override may be offered, the item number, two status strings and whether the
 * failure came from a save.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class ValidationErrorEventArgs : EventArgs
    {
        public ValidationErrorMessage MessageEnum { get; set; }
        public bool AllowShortageOverride { get; set; }
        public string ItemNo { get; set; }
        public string StatusString { get; set; }
        public string VStatusString { get; set; }
        public bool FromSave { get; set; }

        /// <summary>
        /// Members take implicit values from their position, starting at 0, so
        /// QuantityMustBeAboveZero is 0. Inserting a member shifts the number of every member after
        /// it, which changes the result for any code that stores or compares these numbers.
        /// </summary>
        public enum ValidationErrorMessage
        {
            QuantityMustBeAboveZero,
            QuantityMustBeNumeric,
            StartDateMustBeBeforeEndDate,
            InsufficientStock,
            InsufficientStockOverride,
            StockItemNotFound,
            UniqueAndQtyMoreThanOneOrZero,
            NoStockButCanOverrideShortage,
            UniqueItemMustBeInUsersDepot,
            StockShortage,
            ItemNotInCurrentLoggedInDepot,
            ItemNotOnHireNoOnSite,
            NonUniqueAndQtyIsZero,
            // Further messages the screens have texts for.
            Age,
            AssetTransferDocumentNumber,
            ClosedWOperation,
            Comments,
            CompletedPickListOperation,
            HireTypeOrStatus,
            HourlyCostHasBeenUpdated,
            InvalidQuantity,
            InvalidQuantityInteger,
            JobIsCompleteItemsCannotBeRemoved,
            JobNoticeEntryAlreadyExists,
            LessThanMinimumStock,
            ManageCancelledJobs,
            MaximumQuantity,
            PlantSalesMinimumQuantity,
            QuantityMustBeWithinTolerance,
            QuantityWholeNumberOnly,
            RemovalItemsMustBeLessThan,
            RequireAuthorityCode,
            SaleItemNotAllowed,
            SalesTypeOrUnique,
            TestsNotPassedorAttempted,
            TimerQuantityMustEqualOne
        }
    }
}

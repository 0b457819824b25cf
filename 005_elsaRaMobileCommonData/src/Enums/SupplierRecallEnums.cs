/*
 * Three recall enums. The level starts at Low 1, so its default 0 has no name, and URGENT aliases
 * Urgent as 3.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public static class SupplierRecallEnums
    {
        public enum SupplierRecallLevel
        {
            Low = 1,
            Normal,
            Urgent,
            INFORMATION,
            WARNING,
            URGENT = Urgent
        }

        public enum SupplierRecallStatus
        {
            Incomplete,
            Complete
        }

        public enum SupplierRecallMessageType
        {
            WarningOnly = 0,
            WarningWithYesNoOptions = 1,
            UrgentWarning = 2,
            /// <summary>
            /// Members from UniqueItem count on from UrgentWarning 2, reaching UrgentDialog at 23.
            /// </summary>
            UniqueItem,
            BulkItem,
            Asset,
            Stock,
            itemReturned,
            bulkItemsReturned,
            Unique,
            NonUnique,
            HasRecalls,
            IsBatch,
            /// <summary>
            /// Nonunique is 13, a separate value from NonUnique 10, though the names differ only in
            /// case.
            /// </summary>
            Nonunique,
            Warning,
            ConfirmationOnlyAddToTransit,
            Confirmation,
            Simple,
            HardStop,
            Dataplate,
            Uniqueness,
            Info,
            DialogWarningWithYesNoOptions,
            UrgentDialog
        }
    }
}

/*
 * Holds twenty numeric action-header codes as decimal values, one per named event. All twenty
 * values are different. They are not in numeric order, and the gaps between them are not filled:
 * for example 168, 170, 171 and 173 appear, while 169 and 172 do not.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public static class ActionHeaderCodes
    {
        /// <summary>
        /// These are expression-bodied static properties, not const fields, so they cannot appear
        /// as switch case labels or attribute arguments. The int literal converts to decimal each
        /// time the property is read.
        /// </summary>
        public static decimal ItemAmendedOnContract => 30;
        public static decimal StockQuantityChangedService => 6007;
        public static decimal SupplierRecallManuallyCompleted => 6041;
        public static decimal CreatedComposedItem => 6053;
        public static decimal CreatedStockItem => 6000;
        public static decimal WorkshopJobCreation => 4000;
        public static decimal WorkshopJobItemAdded => 4004;
        public static decimal WorkshopJobComplete => 4008;
        public static decimal WorkshopFailedCustomerEquipmentReturned => 4067;
        public static decimal WorkshopFailedOwnEquipmentReturned => 4068;
        public static decimal StockFailedCustomerEquipmentReturned => 6064;
        public static decimal StockFailedOwnEquipmentReturned => 6065;
        public static decimal FailedEquipmentReturnedFromServiceRepair => 6066;
        public static decimal WorkshopJobAllocationAdded => 4071;
        public static decimal OnSiteRepairCreated => 168;
        public static decimal OnSiteRepairCompleted => 170;
        public static decimal OnSiteServiceCreated => 171;
        public static decimal OnSiteServiceCompleted => 173;
        public static decimal WorkshopJobAmend => 4001;
        public static decimal WorkshopJobHeaderStatusChanged => 4039;
    }
}

/*
 * Adds the corporate edition's transaction types to the json-transaction list, on top of the one
 * the base class adds.
 */
using elsaRa.Mobile.CommonData.Enums;
using System.Collections.Generic;

namespace elsaRa.Mobile.Core.Controllers
{
    /// <summary>
    /// Has no access modifier, so it is internal. It is chosen by GetProductSpecificInstance when
    /// the session reports IsCorporate.
    /// </summary>
    class TransactionTypeSelectorCorporate : TransactionTypeSelectorBase
    {
        /// <summary>
        /// Runs after the base constructor has added InspectionCompleted, so a corporate instance
        /// answers true for 34 types. AddAssets, LocationSwapper, HydraulicTester,
        /// TransportWaybills and WorkshopWizard also appear in the office list, but only one
        /// subclass's list exists per instance. So IsJsonTransaction(StockEnquiry) returns true
        /// here but false on an office instance, and Issue works the other way round.
        /// </summary>
        public TransactionTypeSelectorCorporate()
        {
            // Transactions to show that require json data
            jsonTransactions.AddRange(new List<TransactionType>
                {
                    TransactionType.MachineTransfer,
                    TransactionType.MachineExchange,
                    TransactionType.ReserviceOrder,
                    TransactionType.TransferOffHireOrder,
                    TransactionType.StockOrder,
                    TransactionType.CallOffHireCollectionOnly,
                    TransactionType.AllocationHasChanged,
                    TransactionType.ScanSerialNumber,
                    TransactionType.ShowerBadge,
                    TransactionType.InspectionRequest,
                    TransactionType.SwapOrder,
                    TransactionType.ReceiveProblem,
                    TransactionType.AddEnclosures,
                    TransactionType.ViewStatus,
                    TransactionType.SetAsReady,
                    TransactionType.StockEnquiry,
                    TransactionType.ReturnToMFG,
                    TransactionType.TransferStaff,
                    TransactionType.TransferLocation,
                    TransactionType.OrderCollection,
                    TransactionType.CheckMaintenance,
                    TransactionType.OffHireLocation,
                    TransactionType.Inspection,
                    TransactionType.InspectionAndMaintenance,
                    TransactionType.BeOutOfUseForRestOfDay,
                    TransactionType.OutOfUseMaintenanceOil,
                    TransactionType.OutOfUseMaintenanceScheduled,
                    TransactionType.OutOfUseMaintenanceUnscheduled,
                    TransactionType.AddAssets,
                    TransactionType.LocationSwapper,
                    TransactionType.HydraulicTester,
                    TransactionType.TransportWaybills,
                    TransactionType.WorkshopWizard
                });
        }
    }
}

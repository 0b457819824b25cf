/*
 * Adds the office edition's transaction types to the json-transaction list, on top of the one the
 * base class adds.
 */
using System.Collections.Generic;   
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.Core.Controllers
{
    /// <summary>
    /// Internal, and returned by GetProductSpecificInstance whenever the session does not report
    /// IsCorporate.
    /// </summary>
    class TransactionTypeSelectorOffice : TransactionTypeSelectorBase
    {
        /// <summary>
        /// Runs after the base constructor, so an office instance answers true for these 23 types
        /// plus InspectionCompleted, 24 in all. Types found only in the corporate list, such as
        /// MachineTransfer or StockEnquiry, return false here.
        /// </summary>
        public TransactionTypeSelectorOffice()
        {
            // Transactions to show that require json data
            jsonTransactions.AddRange(new List<TransactionType>
                {
                    TransactionType.HireToSaleConversion,
                    TransactionType.HireSaleContract,
                    TransactionType.MultipleSaleAllocation,
                    TransactionType.OFFICE_RETURN_ITEM,
                    TransactionType.OFFICE_ISSUE_ITEM,
                    TransactionType.OFFICE_ISSUE_WIZARD_ITEM,
                    TransactionType.OFFICE_ASSET_COMMENT,
                    TransactionType.SecureAssets,
                    TransactionType.EnclosureAllocation,
                    TransactionType.StockEntryByPostCode,
                    TransactionType.OFFLINE_AMEND_EQUIPMENT,
                    TransactionType.OFFLINE_SERVICEABLE_AMEND_EQUIPMENT,
                    TransactionType.CHECK_ALERT,
                    TransactionType.StockCountSheet,
                    TransactionType.POInventoryAudit,
                    TransactionType.POMultipleIssue,
                    TransactionType.POMultipleIssueWithInventoryAudit,
                    TransactionType.Issue,
                    TransactionType.AddAssets,
                    TransactionType.LocationSwapper,
                    TransactionType.HydraulicTester,
                    TransactionType.TransportWaybills,
                    TransactionType.WorkshopWizard
                });
        }
    }
}

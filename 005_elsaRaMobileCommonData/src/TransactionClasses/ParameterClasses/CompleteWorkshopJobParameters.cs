/*
 * Groups the stock item, job creation, job completion, signature, optional test and email data for
 * one workshop job into a single object. The constructor takes four core parts and three optional
 * ones that default to null. Once a new item number exists, UpdateStockRecordDetails copies it
 * into every part that carries the item number so those parts stay in step. The nested allocation
 * classes share AllocationsBase for ItemNo, Type, Username and Depot.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CompleteWorkshopJobParameters
    {
        /// <summary>
        /// The whole object travels as one JSON parameter (Parameters.AddJsonParam).
        /// </summary>
        public const ParameterType PARAMETER_TYPE = ParameterType.JSONParameter;

        /// <summary>
        /// Stores the references as given, with no copying or checking. JobCreationDetails,
        /// JobCompletionDetails and TestResults are get-only, so this is the only place they are
        /// assigned.
        /// </summary>
        public CompleteWorkshopJobParameters(
            StockItemCreation stockItemCreationDetails, 
            JobCreationParameters jobCreationDetails, 
            JobCompletion jobCompletionDetails, 
            SignatureParameters jobSignatureParameters, 
            SaveTestResultsParameters testResults = null, 
            SignatureParameters testSignatureParameters=null, 
            List<Transaction> jobEmailDetails=null)
        {
            StockItemCreationDetails = stockItemCreationDetails;
            JobCreationDetails = jobCreationDetails;
            JobCompletionDetails = jobCompletionDetails;
            JobSignatureParameters = jobSignatureParameters;
            TestResults = testResults;
            TestSignatureParameters = testSignatureParameters;
            JobEmailDetails = jobEmailDetails;
        }

        /// <summary>
        /// Writes newItemNo into StockItemCreationDetails.ItemNumber, JobCreationDetails.ItemNo,
        /// TestResults.ItemNo and the Reference of each test signature that is present. The first
        /// two are dereferenced without checks, so both must be non-null; the optional test parts
        /// are skipped when null. Example: with no test results and only a Default test signature,
        /// the call changes three values.
        /// </summary>
        public void UpdateStockRecordDetails(string newItemNo)
        {
            StockItemCreationDetails.ItemNumber = newItemNo;
            JobCreationDetails.ItemNo = newItemNo;
            if (TestResults != null)
            {
                TestResults.ItemNo = newItemNo;
            }
            // Null-conditional access covers both a null TestSignatureParameters and a null
            // Default.
            if(TestSignatureParameters?.Default != null)
            {
                TestSignatureParameters.Default.Reference = newItemNo;
            }
            if(TestSignatureParameters?.Secondary != null)
            {
                TestSignatureParameters.Secondary.Reference = newItemNo;
            }
        }

        /// <summary>
        /// The private setter means only this class can replace the object, but its properties stay
        /// writable from outside.
        /// </summary>
        public StockItemCreation StockItemCreationDetails { get; private set; }

        public JobCreationParameters JobCreationDetails { get; }

        public JobCompletion JobCompletionDetails { get; }

        public SignatureParameters JobSignatureParameters { get; set; }
        
        public SaveTestResultsParameters TestResults { get; }

        public SignatureParameters TestSignatureParameters { get; set; }

        public List<Transaction> JobEmailDetails { get; set; }

        /// <summary>
        /// Stock record fields for the item; UpdateStockRecordDetails overwrites ItemNumber but not
        /// EditableItemNumber.
        /// </summary>
        public class StockItemCreation
        {
            public string RecId { get; set; }
            public string CustomerCode { get; set; }
            public string EditableItemNumber { get; set; }
            public string ItemNumber { get; set; }
            public string SerialNumber { get; set; }
            public string Description { get; set; }
            public string Depot { get; set; }
        }

        /// <summary>
        /// Completion data for the job. The constructor starts all four lists empty, so callers can
        /// add to them at once.
        /// </summary>
        public class JobCompletion
        {
            public JobCompletion()
            {
                NewAllocations = new List<NewAllocation>();
                UpdatedAllocations = new List<UpdatedAllocation>();
                DeletedAllocations = new List<DeletedAllocation>();
                MobileRecIDs = new List<string>();
            }

            public string Username { get; set; }
            public byte[] Image { get; set; }
            public string DeviceId { get; set; }
            public string Notes { get; set; }
            public string PrintedName { get; set; }
            public DateTime CompleteDate { get; set; }
            /// <summary>
            /// Complete and MeterReading are ints and default to 0 when not set.
            /// </summary>
            public int Complete { get; set; }
            public int MeterReading { get; set; }
            public bool SaveJobWhenNotComplete { get; set; }
            public List<NewAllocation> NewAllocations { get; set; }
            public List<UpdatedAllocation> UpdatedAllocations { get; set; }
            public List<DeletedAllocation> DeletedAllocations { get; set; }
            public List<string> MobileRecIDs { get; set; }
        }

        /// <summary>
        /// Allocation to add, carrying quantity, recharge, memo, an override value and three record
        /// ids on top of the shared base fields.
        /// </summary>
        public class NewAllocation : AllocationsBase
        {
            public decimal Qty { get; set; }
            public decimal Recharge { get; set; }
            public string Memo { get; set; }
            public string RecId { get; set; }
            public string ParentRecId { get; set; }
            public decimal OverrideAvail { get; set; }
            public string NewRecId { get; set; }
        }

        /// <summary>
        /// Allocation change keyed by RecId, with the new Qty and QtyToFollow.
        /// </summary>
        public class UpdatedAllocation : AllocationsBase
        {
            public string RecId { get; set; }
            public decimal Qty { get; set; }
            public decimal QtyToFollow { get; set; }
        }

        /// <summary>
        /// A removal needs only RecId beyond the shared fields.
        /// </summary>
        public class DeletedAllocation : AllocationsBase
        {
            public string RecId { get; set; }
        }

        /// <summary>
        /// Abstract, so only the three derived kinds can be created; Type is a decimal code rather
        /// than an enum.
        /// </summary>
        public abstract class AllocationsBase
        {
            public string ItemNo { get; set; }
            public decimal Type { get; set; }
            public string Username { get; set; }
            public string Depot { get; set; }
        }

    }
}

/*
 * Extends WorkshopJobEnums with a document number constant and the result codes, statuses and
 * types for corporate and office workshop jobs.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public partial class WorkshopJobEnums
    {
        /// <summary>
        /// Holds 9, the same number as the corporate WorkShopJob and office WorkshopJob document
        /// types.
        /// </summary>
        public const int DocumentNumber = 9;

        /// <summary>
        /// UnknownError is -1, apart from the numbered results, so a result of 5 always means
        /// WOPOutstandingTestsCantComplete.
        /// </summary>
        public enum CompleteWopEnum
{
   Success = 0,
   WOPDoesNotExist = 1,
   WOPLocked = 2,
   WOPStatusIncorrect = 3,
   WOPCompleteTests = 4,        
   WOPOutstandingTestsCantComplete = 5, 
   UnknownError = -1,
   /// <summary>
   /// UnknownError (-1) sits among explicit values. A member added right after it without a value
   /// would become 0 and alias Success.
   /// </summary>
   WOPInvalidMeterReading = 6,
   WOPJobMustBeFullyAllocated = 7,
   WOPChargesOutstanding = 8,
   WOPItemInTransit = 9,
   WOPUnbuiltBOMAllocation = 10,
   WOPJobAllocationNotFound = 11,
   WOPJobAllocationHasBackOrderQty = 12,   
   WOPCannotIssueGroups = 13,
   WOPJobAllocationStockRecordLocked = 14,
   WOPUnableToRetrieveCostMethod = 15,
   WOPUnableToReturnItemToStock = 16,
   UnableToUpdateJobAllocStockQuantities = 17,
   UnableToUpdateJobAllocRevenue = 18
}
        
        /// <summary>
        /// Same names and numbers, 1 to 4, as JobAllocationsEnum.Type, so a cast between the two
        /// keeps each name.
        /// </summary>
        public enum CorporateJobAllocType
        {
            Materials = 1, // 'M'
            Labour = 2, // 'L'
            Text = 3, // 'T'
            Group = 4 // 'G'
        }

        public enum CorporateJobHdrStatus
        {
            Estimate = 0,
            Entered = 1,
            Authorised = 2,
            WaitingParts = 3,
            WorkInProgress = 4,
            WaitingReturn = 5,
            WaitingPricing = 6,
            WaitingInvoice = 7,
            Complete = 8,
            Abandoned = 9,
            /// <summary>
            /// The upper-case names alias the ten statuses above, so 0 to 9 remain the only values
            /// and ToString may return either spelling.
            /// </summary>
            ESTIMATING = Estimate,
            ENTERED = Entered,
            AUTHORISED = Authorised,
            WAITINGPARTS = WaitingParts,
            INPROGRESS = WorkInProgress,
            WAITINGRETURN = WaitingReturn,
            WAITINGPRICING = WaitingPricing,
            WAITINGINVOICE = WaitingInvoice,
            COMPLETE = Complete,
            ABANDONED = Abandoned
        }

        public enum CorporateJobItemIssueStatus
        {
            Unset = 0,
            Entered = 1,
            StockIssued = 2,
            StockReturned = 3,
            WIP = 4,
            /// <summary>
            /// After 0 to 4, the stages climb in steps of 5 or 10 from 10 to 40.
            /// </summary>
            ComponentsAdded = 10,
            BOMPartAllocated = 15,
            ComponentsAllocated = 20,
            BOMPartIssued = 25,
            ComponentsIssued = 30,
            FinishedItemBuilt = 40
        }

        public enum CorporateJobItemStatus
        {
            /// <summary>
            /// Unallocated is -1, so an unset field reads as Entered (0).
            /// </summary>
            Unallocated = -1,
            Entered = 0,
            WaitingCollection = 1,
            Received = 2,
            Delivered = 4,
            Completed = 10
        }

        public enum CorporateJobItemType
        {
            /// <summary>
            /// No member is 0, so an unset value has no name; 1 to 17 run without gaps and
            /// DirectAllocations stands alone at 99.
            /// </summary>
            Repair = 1,
            Service = 2,
            OffHireRepair = 3,
            OffHireService = 4,
            Warranty = 5,
            BOM = 6,
            SuperSessions = 7,
            CutDown = 8,
            Other = 9,
            Breakdown = 10,
            OnHireRepair = 11,
            OnHireService = 12,
            PrepareForHire = 13,
            PrepareForSale = 14,
            AdditionalWork = 15,
            StoresIssue = 16,
            SupplierRecall = 17,
            DirectAllocations = 99
        }

        public enum CorporateJobType
        {
            CustomerEquipment = 1,
            OwnEquipment = 2,
            Template = 3,
            Breakdown = 4,
            Abandoned = 9
        }

        public enum CorporateJobTypeSelection
        {
            /// <summary>
            /// Breakdown is 3 here but 4 in CorporateJobType, where 3 is Template, so a direct cast
            /// of Breakdown gives Template.
            /// </summary>
            None = 0,
            CustomerEquipment = 1,
            OwnEquipment = 2,
            Breakdown = 3
        }

        public enum OfficeJobType
        {
            /// <summary>
            /// Service is 1 and Repair 2, the reverse of CorporateJobItemType, where Repair is 1
            /// and Service 2.
            /// </summary>
            Service = 1,
            Repair = 2
        }
    }
}

namespace elsaRa.Mobile.CommonData.Enums
{
    public class WorkshopJobEnums
    {
        /// <summary>
        /// Integers 0 to 9, kept in step with the job header status enum.
        /// </summary>
        public enum CorporateJobHdrStatus
        {
            Estimate,
            Entered,
            Authorised,
            WaitingParts,
            WorkInProgress,
            WaitingReturn,
            WaitingPricing,
            WaitingInvoice,
            Complete,
            Abandoned = 9
        }

        /// <summary>
        /// Implicit values run 0 to 18, so inserting a member in the middle changes every later
        /// stored value.
        /// </summary>
        public enum CorporateJobItemType
        {
            NotSet = 0,
            Repair,
            Service,
            OffHireRepair,
            OffHireService,
            Warranty,
            BOM,
            SuperSessions,
            CutDown,
            Other,
            Breakdown,
            OnHireRepair,
            OnHireService,
            PrepareForHire,
            PrepareForSale,
            AdditionalWork,
            StoresIssue,
            SupplierRecall,
            DirectAllocations
        }

    }
}

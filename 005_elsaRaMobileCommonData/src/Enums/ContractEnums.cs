namespace elsaRa.Mobile.CommonData.Enums
{
    public class ContractEnums
    {
        /// <summary>
        ///     Status for a Contract/Collection Header
        ///     Used by Contract Hdr and Collection Hdr
        /// </summary>
        public enum CorporateContractStatus
        {
            Quote = 0,
            Entered = 1,
            OnHire = 2,
            Completed = 4,
            Abandoned = 9
        }

        /// <summary>
        ///     Status for a Contract/Collection Header
        ///     Used by Contract Hdr and Collection Hdr
        /// </summary>
        public enum OfficeContractStatus
        {
            Quote = 0,
            Entered = 1,
            OnHire = 2,
            OffHired = 3, // OffHired is the status before off hire invoice has generated
            Completed = 4, // Completed is the status when off hire invoice is fully allocated
            Abandoned = 9
        }
    }
}

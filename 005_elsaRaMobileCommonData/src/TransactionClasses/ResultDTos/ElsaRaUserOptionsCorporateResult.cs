/*
 * Per-user option flags returned from the server. Every flag starts false, but some read as
 * permissions ("Can...") and others as restrictions ("Cannot..."), so false does not mean the same
 * thing across them.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class ElsaRaUserOptionsCorporateResult
    {
        public bool BookOutUrgentSupplierRecalls { get; set; }

        public bool CannotAddJobTypeOther { get; set; }

        public bool CannotCompleteWorkshop { get; set; }

        public bool UserCannotAddMiscDamageAtOffHire { get; set; }

        public bool UpdateMobileTimesheet { get; set; }

        public bool UserCanOverrideNoStock { get; set; }

        public bool UserCanOverrideOverBooked { get; set; }

        public bool UserCanReturnFailedCustEquipFromWSJ { get; set; }

        public bool UserCanReturnFailedOwnEquip { get; set; }

		public bool UserCanOverrideOverrideDisabledDepot { get; set; }
        public bool UserCanOverrideOverrideNoHireStock { get; set; }
    }
}

/*
 * Stored set of boolean options covering supplier recall booking, job type and workshop limits,
 * misc damage at off-hire, timesheet updates, and stock, overbooking and failed-equipment
 * overrides. Each flag is false until set.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class ElsaRaUserOptionsCorporate : ModelBase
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

        public bool UserCanOverrideOverrideNoHireStock { get; set; }
    }
}

/*
 * Damage list state for the damages list controller; SQLite skips the Damages column, so the list
 * is persisted only inside the JSON stored in TemporaryState.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.DamageAdmin
{
    public class DamageAdminDamageListState : ModelBase
    {
        [Ignore]
        public List<InsertDamageChargesParameters> Damages { get; set; } = new List<InsertDamageChargesParameters>();
        public string TemporaryState { get; set; }
    }
}

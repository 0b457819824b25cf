/*
 * Holds one item row on an off-hire screen: returned, damaged and lost counts, meter and fuel
 * details, and JSON blobs read when the off-hire is saved. The SQLite nocase collation makes the
 * marked text columns compare case-insensitively.
 */
using elsaRa.Mobile.CommonData.Models;
using System;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.OffHire
{
    public abstract class OffHireItem : ModelBase
    {
        [Collation("nocase")]
        public string ItemNo { get; set; }
        [Collation("nocase")]
        public string ItemDesc { get; set; }
        public ContractItem.TypeEnum Type { get; set; }
        [Collation("nocase")]
        public string XHSuppName { get; set; }
        [Collation("nocase")]
        public string Barcode { get; set; }
        public bool IsSale { get; set; }

        public string Account { get; set; }
        public string AccountName { get; set; }
        public string Contract { get; set; }
        public double QuantityOK { get; set; }

        public bool Unchecked { get; set; }
        public bool BeyondRepair { get; set; }
        public double QuantityLost { get; set; }
        public double QuantityDamaged { get; set; }
        /// <summary>
        /// These are kept apart from the screen counts: SaveDamageAdminDamages tests
        /// TransactionQuantityDamaged, not QuantityDamaged.
        /// </summary>
        public double TransactionQuantityOK { get; set; }
        public double TransactionQuantityLost { get; set; }
        public double TransactionQuantityDamaged { get; set; }

        public bool MandatoryMeterReading { get; set; }
        public bool FuelItem { get; set; }
        /// <summary>
        /// Derived, not stored: 2 OK, 1 damaged and 0 lost give 3, which SaveOffHire tests.
        /// </summary>
        public double Quantity => QuantityOK + QuantityDamaged + QuantityLost;

        public string Memo { get; set; }

        public bool ItemsReturned => Quantity > 0;
        public double QuantityOnSite { get; set; }
        public double OriginalQuantityOnSite { get; set; }
        public string Damage { get; set; } = string.Empty;

        public double Meter { get; set; }
        public double InitialMeterReading { get; set; }
        public double DaysUnavail { get; set; }

        public bool ItemOffHired { get; set; }
        public bool Metered { get; set; }
        /// <summary>
        /// JSON list of damage charge parameters, stamped and submitted by SaveDamageAdminDamages.
        /// </summary>
        public string SerializedDamageAdminDamages { get; set; }

        public string Notes { get; set; }
        public bool Unique { get; set; }
        public bool FuelManagedItem { get; set; }
        public bool FuelManagedFuelItem { get; set; }
        /// <summary>
        /// JSON list of fuel components, filtered and submitted by SaveFuelManagementCharges.
        /// </summary>
        public string SerializedFuelItems { get; set; }
        public bool AnyFuelItemsConfirmed { get; set; }
        public double QuantitySold { get; set; }
        public bool SalesItemsSold { get; set; }
    }
}

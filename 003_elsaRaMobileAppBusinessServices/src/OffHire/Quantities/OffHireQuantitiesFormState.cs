/*
 * Holds one off-hire quantities form's editable values as a single storable row, so the form can
 * be restored later. Properties marked [Ignore] travel only in memory: the controller reloads Item
 * from ItemKey and stores Damage in its own table.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.Quantities
{
    public class OffHireQuantitiesFormState : ModelBase
    {
        /// <summary>
        /// Damage starts as an empty list, so Add calls work on a fresh state without a null check.
        /// </summary>
        public OffHireQuantitiesFormState()
        {
            Damage = new List<OffHireQuantitiesFormStateDamage>();
        }

        /// <summary>
        /// Initial is the only value, so State never takes any other value.
        /// </summary>
        public enum StateEnum { Initial };
        public StateEnum State { get; set; }
        /// <summary>
        /// Case-insensitive collation makes key comparisons in queries ignore letter case.
        /// </summary>
        [Collation("nocase")]
        public string ItemKey { get; set; }
        public double QuantityOK { get; set; }
        public bool Unchecked { get; set; }
        public bool BeyondRepair { get; set; }
        public string Notes { get; set; }
        public double QuantityDamaged { get; set; }
        public double QuantityLost { get; set; }
        public double Meter { get; set; }
        public bool Metered { get; set; }
        public double DaysUnavail { get; set; }

        [Collation("nocase")]
        public string DamageImage { get; set; }

        [Collation("nocase")]
        public string DamageText { get; set; }

        public double QuantitySold { get; set; }

        public bool SalesItemSold { get; set; }

        [Ignore]
        public OffHireItem Item { get; set; }

        [Ignore]
        public List<OffHireQuantitiesFormStateDamage> Damage { get; set; }

        /// <summary>
        /// The constructor does not set this list, so it is null until something assigns it.
        /// </summary>
        [Ignore]
        public List<byte[]> ItemImages { get; set; }

        [Ignore]
        public List<AccessoryListItem> Accessories { get; set; }
    }
}

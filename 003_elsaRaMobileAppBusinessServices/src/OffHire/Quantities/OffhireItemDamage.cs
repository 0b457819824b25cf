/*
 * Stored damage record tied to an item by ItemKey; it is built from a key and description, or from
 * a form-state damage, adding the key that the form state lacks.
 */
using SQLite;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.Quantities
{
    public class OffhireItemDamage : ModelBase
    {
        public OffhireItemDamage() { }

        public OffhireItemDamage(string itemKey, string description)
        {
            ItemKey = itemKey;
            Description = description;
        }

        public OffhireItemDamage(string itemKey, OffHireQuantitiesFormStateDamage stateDamage)
        {
            ItemKey = itemKey;
            Description = stateDamage.Description;
            Filename = stateDamage.Filename;
        }

        /// <summary>
        /// With nocase collation, SQLite matches keys such as "ab1" and "AB1" as equal.
        /// </summary>
        [Collation("nocase")]
        public string ItemKey { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        public string Filename { get; set; }
    }
}

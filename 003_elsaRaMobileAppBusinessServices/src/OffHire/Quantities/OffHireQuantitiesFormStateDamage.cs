/*
 * Damage entry held in the off-hire quantities form state, with a description and file name; it is
 * built from a description or copied from an OffhireItemDamage.
 */
using SQLite;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.Quantities
{
    public class OffHireQuantitiesFormStateDamage : ModelBase
    {
        public OffHireQuantitiesFormStateDamage() { }

        public OffHireQuantitiesFormStateDamage(string description)
        {
            Description = description;
        }

        public OffHireQuantitiesFormStateDamage(OffhireItemDamage itemDamage)
        {
            // A null itemDamage throws here.
            Description = itemDamage.Description;
            Filename = itemDamage.Filename;
        }

        [Collation("nocase")]
        public string Description { get; set; }

        public string Filename { get; set; }
    }
}

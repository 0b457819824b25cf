/*
 * Damage entry held with a form's state. Its third constructor copies Description and Filename
 * from an OffhireItemDamage, and a null argument throws NullReferenceException. The copy gets its
 * own Id and Key.
 */
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    public class OffHireQuantitiesFormStateDamage : ModelBase
    {
        public OffHireQuantitiesFormStateDamage()
        {
        }
        public OffHireQuantitiesFormStateDamage(string description)
        {
            Description = description;
        }
        public OffHireQuantitiesFormStateDamage(OffhireItemDamage itemDamage)
        {
            Description = itemDamage.Description;
            Filename = itemDamage.Filename;
        }

        [Collation("nocase")]
        public string Description { get; set; }

        public string Filename { get; set; }
    }
}

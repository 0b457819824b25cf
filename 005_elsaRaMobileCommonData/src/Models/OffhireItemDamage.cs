/*
 * Damage record linked to an item by ItemKey, with a description and optional file name. The third
 * constructor rebuilds it from a form-state damage entry by copying Description and Filename only,
 * so the new record gets its own Id and lazily generated Key.
 */
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    public class OffhireItemDamage : ModelBase
    {
        public OffhireItemDamage()
        {

        }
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

        [Collation("nocase")]
        public string ItemKey { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        public string Filename { get; set; }
    }
}

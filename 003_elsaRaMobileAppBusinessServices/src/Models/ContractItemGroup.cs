/*
 * Stored code and name pair with a selection flag; nocase makes SQLite compare both texts
 * case-insensitively.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class ContractItemGroup : ModelBase
    {
        [Collation("nocase")]
        public string Code { get; set; }

        [Collation("nocase")]
        public string Name { get; set; }

        public bool Selected { get; set; }
    }
}

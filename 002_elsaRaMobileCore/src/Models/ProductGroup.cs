/*
 * Holds a product group Code and Name, compared without regard to case, with a Labour flag.
 */
using SQLite;

namespace elsaRa.Mobile.Core.Models
{
	public class ProductGroup : elsaRa.Mobile.CommonData.Models.ModelBase
	{
		[Collation("nocase")]
		public string Code { get; set; }

		[Collation("nocase")]
		public string Name { get; set; }

		public bool Labour { get; set; }
	}
}

/*
 * Holds a GrpCode with its Memo text, both compared without regard to case.
 */
using SQLite;

namespace elsaRa.Mobile.Core.Models
{
	public class ItemCheck : elsaRa.Mobile.CommonData.Models.ModelBase
	{
		[Collation("nocase")]
		public string GrpCode { get; set; }

		[Collation("nocase")]
		public string Memo { get; set; }
	}
}

/*
 * Pairs a Username with an ItemNo, both compared without regard to case.
 */
using SQLite;

namespace elsaRa.Mobile.Core.Models
{
	public class DriverToStockLink : elsaRa.Mobile.CommonData.Models.ModelBase
	{
		[Collation("nocase")]
		public string Username { get; set; }

		[Collation("nocase")]
		public string ItemNo { get; set; }
	}
}

/*
 * A stored checklist row holding an item's text, whether it was ticked and free notes; the second
 * constructor takes the text from an ItemCheck's Memo.
 */
using elsaRa.Mobile.Core.Models;
using SQLite;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.Core.QTimesheets
{
	public class ContractJobFormStateCheck : ModelBase
	{
		public ContractJobFormStateCheck()
		{
		}

		public ContractJobFormStateCheck(ItemCheck check)
		{
			Text = check.Memo;
		}

		[Collation("nocase")]
		public string Text { get; set; }

		public bool Checked { get; set; }

		[Collation("nocase")]
		public string Notes { get; set; }
	}
}

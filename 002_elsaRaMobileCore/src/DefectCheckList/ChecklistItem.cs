/*
 * Persisted model for one checklist line, holding its text, checked flag and free notes, with the
 * text columns compared case-insensitively by SQLite.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.Core.DefectCheckList
{
    public class ChecklistItem : ModelBase
    {
        public ChecklistItem()
        {
        }

        public ChecklistItem(string text)
        {
            Text = text;
        }

        [Collation("nocase")]
        public string Text { get; set; }

        public bool Checked { get; set; }

        [Collation("nocase")]
        public string Notes { get; set; }
    }
}

/*
 * Checklist result row holding CONTNO, CODE and PODNO with a PASSED flag; the strings start empty
 * rather than null.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class CompleteChecklist : ModelBase
    {
        public string CONTNO { get; set; } = string.Empty;

        public string CODE { get; set; } = string.Empty;

        public bool PASSED { get; set; }

        public string PODNO { get; set; } = string.Empty;
    }
}

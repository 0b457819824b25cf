/*
 * Three string fields, CODE, CONTNO and PODNO, with no defaults or validation, so each starts as
 * null.
 */
using elsaRa.Mobile.Common;

namespace elsaRa.Mobile.CommonData.Models
{
    public class CompleteChecklistSearchResults : ModelBase
    {
        public string CODE { get; set; }
        public string CONTNO { get; set; }
        public string PODNO { get; set; }
    }
}

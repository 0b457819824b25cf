/*
 * Stored filter settings: a group filter, the search text and a MenuSource value.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class ContractFilter : ModelBase
    {
        public string GroupFilter { get; set; }

        public string FilterSearchText { get; set; }

        public MenuSource MenuSource { get; set; }
    }
}

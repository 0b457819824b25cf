/*
 * Pairs an old group record id with the next selected group's record id.
 */
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;

namespace elsaRa.Mobile.CommonData.Models
{
    public class NextSelectedGroup : ModelBase
    {
        public string NextSelectedGroupRecid { get; set; }
        public string OldGroupRecid { get; set; }
    }
}

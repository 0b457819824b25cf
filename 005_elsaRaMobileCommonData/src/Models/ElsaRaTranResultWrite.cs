/*
 * Transaction result for writes, with an integer DataValue that the constructor sets to zero.
 */
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ElsaRaTranResultWrite : ElsaRaTranResultBase
    {
        public ElsaRaTranResultWrite()
        {
            DataValue = 0;
        }
        public int DataValue { get; set; }
    }
}

/*
 * Transaction result carrying a DataSet, explicitly null on construction, plus an integer
 * DataValue.
 */
using System.Data;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ElsaRaTranResult : ElsaRaTranResultGetBase
    {
        public ElsaRaTranResult()
        {
            Data = null;
        }

        public DataSet Data { get; set; }
        public int DataValue { get; set; }
    }
}

/*
 * Transaction result whose Data holds OhrExchangeReplacementItem entries; the list is null until
 * assigned.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ElsaRaTranResultOHRExchangeReplacementItems : ElsaRaTranResultBase
    {
        public List<OhrExchangeReplacementItem> Data { get; set; }
    }
}

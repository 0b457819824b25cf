/*
 * Pairs a decimal Type code with its Name.
 */
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class WorkshopJobTypeSearchResult
    {
        public decimal Type { get; set; }
        public string Name { get; set; }
    }
}

/*
 * Bundles a GrpCode, Depot, Username and ItemNumber with a list of ComposingItem entries;
 * ComposingItems is not initialised, so it is null until assigned.
 */
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class AssembleItemsParameters
    {
        public string GrpCode { get; set; }
        public string Depot { get; set; }
        public string Username { get; set; }
        public List<ComposingItem> ComposingItems { get; set; }
        public string ItemNumber { get; set; }
    }
}

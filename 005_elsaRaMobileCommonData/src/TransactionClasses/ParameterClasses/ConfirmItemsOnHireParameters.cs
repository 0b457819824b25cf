/*
 * Lists the CIRecIds to act on, with one Username, Depot and Override flag shared by all of them.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class ConfirmItemsOnHireParameters
    {
        public string Username { get; set; }
        public string Depot { get; set; }
        public List<string> CIRecIds { get; set; }
        public bool Override { get; set; }
    }
}

/*
 * Carries a list of SupplierRecallDTO entries with one Username and CompletedDate shared by all of
 * them.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CompleteSupplierRecallParameters
    {
        public List<SupplierRecallDTO> CompletedSupplierRecalls { get; set; }
        public string Username { get; set; }
        public DateTime CompletedDate { get; set; }
    }
}

/*
 * Turns a JSON array of contract entries into a list of contract items that callers can read or
 * replace, and lets each item turn itself back into JSON. The constructor is the only place that
 * fills the list from text.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office
{
    public class ContractSelectionController
    {
        public ContractSelectionController(string contractList)
        {
            // A null string is rejected, but an empty or whitespace-only string is accepted and
            // yields an empty list instead of going to the JSON parser.
            if(contractList == null)
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(contractList));
            }
            this.Contracts = string.IsNullOrWhiteSpace(contractList) ? 
                new List<ContractListItem>() : 
                JsonConvert.DeserializeObject<List<ContractListItem>>(contractList);      
        }

        public List<ContractListItem> Contracts { get; set; }

        public class ContractListItem : CommonData.Interfaces.IStockItemContractDetails
        {
            public string ContNo { get; set; }
            public string ContItemRecId { get; set; }
            public string Acct { get; set; }

            public string AccountName { get; set; }

            public string DelName { get; set; }
            public string DelAddress1 { get; set; }
            public string DelAddress2 { get; set; }
            public string DelAddress3 { get; set; }
            public string DelAddress4 { get; set; }
            public string DelPostcode { get; set; }

            public string CustomerDefaultEmail { get; set; }
            public string ServiceDefaultEmail { get; set; }

            public string GetItemJson()
            {
                // Serializes every public property of this item, so adding a property also changes
                // the JSON this returns.
                return JsonConvert.SerializeObject(this);
            }
        }
    }
}

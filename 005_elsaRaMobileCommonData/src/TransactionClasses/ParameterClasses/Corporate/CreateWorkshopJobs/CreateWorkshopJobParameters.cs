/*
 * Bundles what creating a workshop job needs: one header, a list of job item lines, customer stock
 * items carried as JSON text, and documents carried as JSON text. UpdateStockRecordDetails
 * renumbers one item across the bundle. It deserializes each stock item JSON to
 * StockItemCorporate, rewrites a matching ItemNo and serializes it again. It then renames matching
 * job item lines in place. The static using at the top lets the nested types be named without the
 * outer class prefix.
 */
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using static elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs.CreateWorkshopJobParameters;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs
{
    public class CreateWorkshopJobParameters
    {
        public CreateJobHdrParameters JobHdrCreationDetails { get; set; }
        public List<CreateJobItemParameters> JobItemCreationDetails { get; set; }
        public List<CreateStockItemParameters> CustomerItemCreationDetails { get; set; }
        public List<CreateJobDocumentParameters> JobDocumentDetails { get; set; }

        /// <param name="oldItemNo">The itemno we are supplying a workshop and sales item for</param>
        /// <param name="newItemNo">The new itemno we want the workshop and sales items to be for</param>
        public void UpdateStockRecordDetails(string oldItemNo, string newItemNo)
        {
            // Builds a replacement list in the original order. Unmatched entries are reused as the
            // same objects, and matched ones become new CreateStockItemParameters.
            var newItemNos = new List<CreateStockItemParameters>();
            // No null check is made, so a null CustomerItemCreationDetails or
            // JobItemCreationDetails throws.
            foreach (var stockRecordDetails in this.CustomerItemCreationDetails)
            {
                // A matched item is rebuilt from StockItemCorporate, so JSON properties that type
                // does not declare are not carried into the new text.
                var deserializedItem = JsonConvert.DeserializeObject<StockItemCorporate>(stockRecordDetails.SerializedStockItem);

                // String equality is ordinal and case-sensitive: oldItemNo "ab1" does not match
                // "AB1".
                if (deserializedItem.ItemNo == oldItemNo)
                {
                    deserializedItem.ItemNo = newItemNo;
                    var newSerializedItem = new CreateStockItemParameters { SerializedStockItem = JsonConvert.SerializeObject(deserializedItem) };
                    newItemNos.Add(newSerializedItem);
                }
                else
                {
                    newItemNos.Add(stockRecordDetails);
                }
            }

            // Assigns a new list, so any other holder of the old list still sees the old item
            // numbers.
            this.CustomerItemCreationDetails = newItemNos;

            // Job items are changed in place, and every matching line is renamed, not only the
            // first.
            foreach (var jobItem in this.JobItemCreationDetails)
            {
                if(jobItem.ItemNo == oldItemNo)
                {
                    jobItem.ItemNo = newItemNo;
                }
            }
        }

        /// <summary>
        /// RunCode defaults to an empty string while the other strings default to null. The Coll
        /// fields hold the collection address and contact, and the Del fields hold the delivery
        /// address and contact.
        /// </summary>
        public class CreateJobHdrParameters
        {
            public string RunCode { get; set; } = string.Empty;
            public string Acct { get; set; }
            public string AcctName { get; set; }
            public string Depot { get; set; }
            public WorksOrder.TypeEnum JobType { get; set; }
            public string MobileUsername { get; set; }
            public string JobManager { get; set; }
            public string RecId { get; set; }
            public DateTime JobDate { get; set; }
            public DateTime EstimatedCompletionDate { get; set; }
            public WorksOrder.StatusEnum HeaderStatus { get; set; }
            public string LanguageId { get; set; }
            public string ContNo { get; set; }
            public bool CreatePushNotification { get; set; }
            public bool WSJCostLinking { get; set; }
            public string ShortDesc { get; set; }
            public bool ShowExtraWSJStatuses { get; set; }
            public bool CreateWSJInItemDepot { get; set; }
            public string CollAddr1 { get; set; }
            public string CollAddr2 { get; set; }
            public string CollAddr3 { get; set; }
            public string CollAddr4 { get; set; }
            public string CollAddr5 { get; set; }
            public string CollPCode { get; set; }
            public string CollTelNo { get; set; }
            public string CollName { get; set; }
            public string CollContact { get; set; }
            public string CollEmail { get; set; }
            public string CollMobileNumber { get; set; }
            public string CollCountryID { get; set; }
            public string DelAddr1 { get; set; }
            public string DelAddr2 { get; set; }
            public string DelAddr3 { get; set; }
            public string DelAddr4 { get; set; }
            public string DelAddr5 { get; set; }
            public string DelPCode { get; set; }
            public string DelTelNo { get; set; }
            public string DelName { get; set; }
            public string DelContact { get; set; }
            public string DelEmail { get; set; }
            public string DelMobileNumber { get; set; }
            public string DelCountryID { get; set; }
            public string ContactPerson { get; set; }
        }
        /// <summary>
        /// Parts starts as an empty list, so callers can add allocations directly. TestCodes has no
        /// default and stays null unless set.
        /// </summary>
        public class CreateJobItemParameters
        {
            public string ItemNo { get; set; }
            public WorksOrderItem.TypeEnum JobItemType { get; set; }
            public decimal Quantity { get; set; }
            public Dictionary<string, string> TestCodes { get; set; }
            public string StCode { get; set; }
            public bool? UpdateLastService { get; set; }
            public string ItemRecId { get; set; }
            public string Memo { get; set; }
            public string SerialNumber { get; set; }
            public string ChargeCode { get; set; }
            public int OnSite { get; set; }
            public bool OverrideStockCheck { get; set; }
            public bool Metered { get; set; }
            public double MeterReading { get; set; }
            public WorksOrderItem.ManualStatusEnum ManualStatus { get; set; }
            public List<WorksOrderAllocation> Parts { get; set; } = new List<WorksOrderAllocation>();
        }

        /// <summary>
        /// Must hold a StockItemCorporate as JSON, because UpdateStockRecordDetails deserializes it
        /// to that type.
        /// </summary>
        public class CreateStockItemParameters
        {
            public string SerializedStockItem { get; set; }
        }

        /// <summary>
        /// Nothing in this class reads SerializedDocument; it is carried through as text.
        /// </summary>
        public class CreateJobDocumentParameters
        {
            public string SerializedDocument { get; set; }
        }
    }
}

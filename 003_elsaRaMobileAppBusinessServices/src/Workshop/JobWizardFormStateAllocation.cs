/*
 * Describes one part or part request allocated to a job item in the wizard, mapped by SQLite with
 * nocase comparison on the marked text fields. POHelper reads these records to pick parts for
 * purchase orders and to fill the request body.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class JobWizardFormStateAllocation : ModelBase
    {
        public JobWizardFormStateAllocation()
        {
        }

        [Collation("nocase")]
        public string RecId { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string ItemDesc { get; set; }

        public double Quantity { get; set; }

        public double ToFollow { get; set; }

        public bool Recharge { get; set; }

        public WorksOrderAllocation.TypeEnum AllocationType { get; set; }

        public bool ReadOnly { get; set; }

        [Collation("nocase")]
        public string Status { get; set; }

        [Collation("nocase")]
        public WorksOrderAllocation.StatusEnum AllocStatus { get; set; }

        /// <summary>
        /// Links the allocation to its job item. POHelper.GetPOParts compares it with the state's
        /// SelectedItemRecId.
        /// </summary>
        [Collation("nocase")]
        public string ParentRecId { get; set; }

        [Collation("nocase")]
        public string Depot { get; set; }

        public bool Issued { get; set; }

        public bool OverrideShortage { get; set; }

        public bool QuantityUpdated { get; set; }

        public bool AddedByTemplate { get; set; }

        public double QtyBack { get; set; }

        public bool BackOrder { get; set; }

        public string PartNumber { get; set; }
        public string AfterMarketPartNumber { get; set; }

        public string Supplier { get; set; }
        public string Reason { get; set; }

        public string Description { get; set; }

        public decimal Price { get; set; }

        public string PONumber { get; set; } = string.Empty;

        /// <summary>
        /// Marks the allocation as waiting for a purchase-order request. POHelper clears it after a
        /// successful request with reason 0 or 1.
        /// </summary>
        public bool CreatePORequest { get; set; }

        public bool MobileRequest { get; set; }

        public string NewRecId { get; set; }

        /// <summary>
        /// Returns ItemDesc, not the Description field that goes into requested-part payloads.
        /// </summary>
        public string GetDescription()
        {
            return ItemDesc;
        }
    }
}

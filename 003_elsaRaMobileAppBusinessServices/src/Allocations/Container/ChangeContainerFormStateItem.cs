/*
 * Builds one row of a change-container form from either a contract item or a pending prep
 * transaction input. Both copying constructors copy number, description, quantity and container,
 * then turn a null container into an empty string.
 */
using System;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Container
{
    public class ChangeContainerFormStateItem : ModelBase
    {
        /// <summary>
        /// Leaves every property at its default, including a null Container, because
        /// CheckNoContainer runs only in the other two constructors.
        /// </summary>
        public ChangeContainerFormStateItem()
        {
        }
        public ChangeContainerFormStateItem(ContractItem item)
        {
            ItemNo = item.ItemNo;
            ItemDesc = item.Description;
            Quantity = item.Qty;
            this.Container = item.Container;
            // ItemIdentifier holds the inspection record id here but the transaction Key below, so
            // PendingAllocation tells which kind of id it is.
            ItemIdentifier = item.InspRECID;
            CheckNoContainer();
        }

        public ChangeContainerFormStateItem(ContractPrepTranInput item)
        {
            ItemNo = item.ItemNo;
            ItemDesc = item.Desc;
            Quantity = item.Quantity;
            this.Container = item.Container;
            ItemIdentifier = item.Key;
            PendingAllocation = true;
            CheckNoContainer();
        }

        [Collation("nocase")]
        public string ItemNo { get; set; }
        [Collation("nocase")]
        public string ItemDesc { get; set; }
        [Collation("nocase")]
        public string ItemIdentifier { get; set; }
        public bool PendingAllocation { get; set; }
        public double Quantity { get; set; }
        public bool FirstInContainer { get; set; }
        public bool LastInContainer { get; set; }
        [Collation("nocase")]
        public string Container { get; set; }
        public bool Selected { get; set; }

        /// <summary>
        /// Both null and empty end as string.Empty, so only a null value actually changes.
        /// </summary>
        private void CheckNoContainer()
        {
            if (String.IsNullOrEmpty(this.Container))
            {
                this.Container = string.Empty;
            }
        }
    }
}

/*
 * Holds the state of a sale allocation form: its mode and order number are stored through SQLite,
 * while the order and the item lists are marked Ignore, so they live only in memory. The
 * constructor starts every list empty, so callers can add to them without null checks.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocation.Sales
{
    public class SaleAllocationState : ModelBase
    {
        public SaleAllocationState()
        {
            AllocationGroups = new List<ContractPrepListItem>();
            SummaryItems = new List<ContractPrepListItem>();
            AddedItems = new List<AddedItem>();
        }

       public enum FormState
       {
            Search,
            Allocate
        }

        public FormState State { get; set; }

        /// <summary>
        /// SQLite compares order numbers without regard to case, so "ab1" and "AB1" match.
        /// </summary>
        [Collation("nocase")]
        public string OrderNo { get; set; }

        [Ignore]
        public Order Order { get; set; }

        [Ignore]
        public List<ContractPrepListItem> AllocationGroups { get; set; }

        [Ignore]
        public List<ContractPrepListItem> SummaryItems { get; set; }

        [Ignore]
        public List<AddedItem> AddedItems { get; set; } 

    }
}

/*
 * Holds the state of one hire allocation session for a contract, stored through SQLite. Properties
 * marked Ignore, which are the lists and the contract, are not stored and must be reloaded.
 * Contract and container numbers are compared case-insensitively.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Hire
{
    public class HireAllocationState : ModelBase
    {
        public bool ItemRemovalTranCreated { get; set; }

        public FormState State { get; set; }

        [Collation("nocase")]
        public string ContNo { get; set; }

        [Ignore]
        public List<ContractPrepListItem> ListItems { get; set; } = new List<ContractPrepListItem>();

        [Ignore]
        public List<ContractPrepListItem> SummaryItems { get; set; } = new List<ContractPrepListItem>();

        [Ignore]
        public List<AddedItem> AddedItems { get; set; } = new List<AddedItem>();

        [Ignore]
        public Contract Contract { get; set; }

        public string TemporaryState { get; set; }

        /// <summary>
        /// Both containers default to empty. The controller's GetContainerText joins them and
        /// leaves out the current container when it equals the parent.
        /// </summary>
        [Collation("nocase")] public string CurrentContainer { get; set; } = string.Empty;

        [Collation("nocase")] public string ParentContainer { get; set; } = string.Empty;

        public bool HideAllocatedItems { get; set; }

        public string PushMessageRecId { get; set; }

        [Ignore]
        public List<ReplaceItemsDTO> ReplaceItems { get; set; } = new List<ReplaceItemsDTO>();

        public bool PreviouslyLoadedToDetailsScreen { get; set; }

        public bool DisableBackControls { get; set; }

        /// <summary>
        /// Search and Allocate are the form's two modes, and the State property stores which one
        /// applies.
        /// </summary>
        public enum FormState
        {
            Search,
            Allocate
        }
    }
}

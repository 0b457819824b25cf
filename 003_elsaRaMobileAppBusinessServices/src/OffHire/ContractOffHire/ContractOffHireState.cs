using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire
{
    /// <summary>
    /// The ContractOffHire state class
    /// </summary>
    public class ContractOffHireState : ModelBase, ISignatureControllerState
    {
        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public FormState State { get; set; }

        /// <summary>
        /// Gets or sets the mobile record identifier
        /// This is the primary key for the Contracts table
        /// </summary>
        /// <value>The mobile recid.</value>
        public string MobileRecid { get; set; }

        /// <summary>
        /// Gets or sets the cont no.
        /// </summary>
        /// <value>The cont no.</value>
        [Collation("nocase")]
        public string ContNo { get; set; }

        /// <summary>
        /// Gets or sets the signature notes
        /// </summary>
        [Collation("nocase")]
        public string SignatureNotes { get; set; }

        /// <summary>
        /// Gets or sets the name of the customer.
        /// </summary>
        /// <value>The name of the customer.</value>
        [Collation("nocase")]
        public string CustomerName { get; set; }

        /// <summary>
        /// Gets or sets the pod no.
        /// </summary>
        /// <value>The pod no.</value>
        public long PODNo { get; set; }

        /// <summary>
        /// Gets or sets the customer signature.
        /// </summary>
        /// <value>The customer signature.</value>
        public byte[] CustomerSignature { get; set; }

        /// <summary>
        /// Gets or sets the employee signature.
        /// </summary>
        /// <value>The employee signature.</value>
        public byte[] EmployeeSignature { get; set; }

        /// <summary>
        /// Gets or sets the start date of the off hire
        /// </summary>
        /// <value>The start date.</value>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets the Contract
        /// </summary>
        /// <value>The contract associated with this DTO</value>
        [Ignore]
        public Contract Contract { get; set; }

        /// <summary>
        /// Return all offhire items specified in the passed in criteria
        /// </summary>
        /// <param name="criteria">The critera specification for items to return</param>
        /// <param name="itemLock">The thread safe lock for the Items property</param>
        /// <param name="liveoffHire">True when offHire is a live access from server. False for access from live DBApp</param>
        /// <returns></returns>
        public IEnumerable<ContractOffHireItem> GetItems(Func<ContractOffHireItem, bool> criteria, object itemLock, bool liveoffHire)
        {
            // When liveoffHire is true the items are listed under itemLock; otherwise Items is read
            // without taking any lock.
            IEnumerable<ContractOffHireItem> items;

            // Every item accessor below follows the same rule: callers on a live off hire pass
            // true and share one itemLock object; all other callers pass false.
            if (liveoffHire)
            {
                lock (itemLock)
                {
                    items = Items.Where(a => criteria(a)).ToList();
                }
            }
            else
            {
                items = Items.Where(a => criteria(a));
            }

            return items;
        }

        /// <summary>
        /// Gets all the specified item entries for all items that meet the criteria
        /// </summary>
        /// <param name="criteria">The criteria to control which items to return.</param>
        /// <param name="itemLock">The item lock</param>
        /// <param name="liveoffHire">The off hire state has a state that refreshes itself in order </param>
        /// <returns>A list of data based on the specified criteria and criteria selector</returns>
        public IEnumerable<string> GetItemsSelect(Func<ContractOffHireItem, string> criteria, object itemLock, bool liveoffHire)
        {
            // Projects every item through the selector with no filtering, so the result has one
            // entry per item, duplicates and nulls included.
            IEnumerable<string> items;

            if (liveoffHire)
            {
                lock (itemLock)
                {
                    items = Items.Select(a => criteria(a)).ToList();
                }
            }
            else
            {
                items = Items.Select(a => criteria(a));
            }

            return items;
        }

        /// <summary>
        /// Gets the item by index.
        /// </summary>
        /// <returns>The item by index.</returns>
        /// <param name="index">Index.</param>
        /// <param name="itemLock">The item lock</param>
        /// <param name="liveoffHire">The off hire state has a state that refreshes itself in order </param>
        public ContractOffHireItem GetItemByIndex(int index, object itemLock, bool liveoffHire)
        {
            // Items[index] throws ArgumentOutOfRangeException when index is negative or not less
            // than the item count, whichever branch is taken.
            ContractOffHireItem item;

            if (liveoffHire)
            {
                lock (itemLock)
                {
                    item = Items[index];
                }
            }
            else
            {
                item = Items[index];
            }

            return item;
        }

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="itemLock">The item lock</param>
        /// <param name="liveoffHire">The off hire state has a state that refreshes itself in order </param>
        public void AddItem(ContractOffHireItem item, object itemLock, bool liveoffHire)
        {
            // Appends at the end of Items. Nothing prevents the same item being added twice.
            if (liveoffHire)
            {
                lock (itemLock)
                {
                    Items.Add(item);
                }
            }
            else
            {
                Items.Add(item);
            }
        }

        /// <summary>
        /// Inserts the item under parent.
        /// </summary>
        /// <param name="childItem">Child item.</param>
        /// <param name="parentItem">Parent item.</param>
        /// <param name="itemLock">The item lock</param>
        /// <param name="liveoffHire">The off hire state has a state that refreshes itself in order </param>
        public void InsertItemUnderParent(ContractOffHireItem childItem, ContractOffHireItem parentItem, object itemLock, bool liveoffHire)
        {
            // The child goes directly after its parent. If parentItem is not in Items, IndexOf
            // returns -1, so index becomes 0 and the child is inserted at the start of the list.
            // For example, with the parent at position 2 the child lands at position 3 and the
            // later items shift down by one.
            Action insert = () =>
                                {
                                    int index = Items.IndexOf(parentItem) + 1;
                                    Items.Insert(index, childItem);
                                };

            if (liveoffHire)
            {
                lock (itemLock)
                {
                    insert();
                }
            }
            else
            {
                insert();
            }
        }

        /// <summary>
        /// Gets the items count.
        /// </summary>
        /// <param name="itemLock">The item lock</param>
        /// <param name="liveoffHire">The off hire state has a state that refreshes itself in order </param>
        /// <returns>The items count.</returns>
        public int GetItemsCount(object itemLock, bool liveoffHire)
        {
            // Count() on a List uses its Count property, so this reads the current size without
            // enumerating the items.
            int count;

            if (liveoffHire)
            {
                lock (itemLock)
                {
                    count = Items.Count();
                }
            }
            else
            {
                count = Items.Count();
            }

            return count;
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="itemLock">The item lock</param>
        /// <param name="liveoffHire">The off hire state has a state that refreshes itself in order </param>
        public void RemoveItem(ContractOffHireItem item, object itemLock, bool liveoffHire)
        {
            // List.Remove removes only the first matching entry, by reference unless equality is
            // overridden. It does nothing if the item is absent.
            if (liveoffHire)
            {
                lock (itemLock)
                {
                    Items.Remove(item);
                }
            }
            else
            {
                Items.Remove(item);
            }
        }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        [Ignore]
        public List<ContractOffHireItem> Items { get; set; }

        /// <summary>
        /// Gets or sets the checklists.
        /// </summary>
        /// <value>The checklists.</value>
        [Ignore]
        public List<PODFormStateChecklist> Checklists { get; set; }

        /// <summary>
        /// Gets or sets the checklist pod no.
        /// </summary>
        /// <value>The checklist pod no.</value>
        public long ChecklistPODNo { get; set; }

        /// <summary>
        /// Gets or sets the additional charges.
        /// </summary>
        [Ignore]
        public List<AddedAdditionalCharge> AdditionalCharges { get; set; }

        /// <summary>
        /// The lists start empty rather than null so callers can add to them and query them
        /// straight away. StartDate takes the local clock time when the state is constructed, not
        /// when the off hire is submitted.
        /// </summary>
        public ContractOffHireState()
        {
            Items = new List<ContractOffHireItem>();
            StartDate = System.DateTime.Now;
            Checklists = new List<PODFormStateChecklist>();
            AdditionalCharges = new List<AddedAdditionalCharge>();
        }

        /// <summary>
        /// Where we are in the process
        /// </summary>
        public enum FormState
        {
            /// <summary>
            /// Search for contracts
            /// </summary>
            Search,

            /// <summary>
            /// In form of contract
            /// </summary>
            Offhire
        }
    }
}

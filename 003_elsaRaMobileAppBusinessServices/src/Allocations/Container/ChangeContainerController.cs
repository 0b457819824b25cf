/*
 * Drives a screen that moves prepped contract lines into a different container. Setup fetches the
 * contract and builds a sorted, grouped item list in State. The user then selects lines by
 * toggling them or by searching on item number. SaveChanges writes each selected line either
 * straight into its pending prep record or as a queued ChangeContainer transaction, then resets
 * the form. State survives between sessions through SaveState and Initialize, and the view is told
 * to redraw or show messages through the three events.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Container
{
    public class ChangeContainerController : IItemSearch
    {
        #region Construction
        public ChangeContainerController(IAppServices session, IContractHelper contractHelper, IChangeContainerTextManager textManager)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            // Uses the checked session, so it must come after the null check above.
            itemHelper = ItemHelper.GetProductSpecificInstance(this.session);
            this.contractHelper = contractHelper ?? throw new ArgumentNullException(nameof(contractHelper));
            this.textManager = textManager ?? throw new ArgumentNullException(nameof(textManager));
        }
        #endregion

        #region Data
        public event EventHandler FormStateChanged;
        public event EventHandler<ShowMessageEventArgs> ShowMessage;
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        /// <summary>
        /// Reset and Initialize replace this object entirely, so callers should read it again after
        /// either call rather than keep a reference.
        /// </summary>
        public ChangeContainerFormState State { get; private set; }

        private IAppServices session;
        private ItemHelper itemHelper;
        private IContractHelper contractHelper;
        IChangeContainerTextManager textManager;
        #endregion

        #region Methods
        public void Initialize()
        {
            // The state row and its item rows are read separately because Items is not stored with
            // the row. The contract is not stored either, so it is fetched again by contract
            // number.
            State = session.DBApp.LoadSingle<ChangeContainerFormState>();
            State.Items = session.DBApp.LoadAll<ChangeContainerFormStateItem>();
            if (!string.IsNullOrEmpty(State.ContNo))
            {
                State.Contract = this.contractHelper.GetContract(State.ContNo, true);
            }
        }

        public void SaveState()
        {
            session.DBApp.FlushSingle(State);
            session.DBApp.Flush(State.Items);
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        public void Reset()
        {
            // A fresh state has an empty item list and no contract number, container or contract.
            State = new ChangeContainerFormState();
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Records the contract and target container, and rebuilds the item list only when the
        /// contract is found. The return value tells the caller whether it was; when it was not,
        /// Items keeps what it held before.
        /// </summary>
        public bool Setup(string contNo, string container)
        {
            State.ContNo = contNo;
            State.Container = container;

            State.Contract = contractHelper.GetContract(State.ContNo);

            if (State.Contract != null)
            {
                LoadItems();
            }

            RaiseFormStateChanged();
            return State.Contract != null;
        }

        public void ToggleSelected(ChangeContainerFormStateItem item)
        {
            item.Selected = !item.Selected;
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Lines still pending allocation have their prep record's container changed in place; all
        /// other selected lines get a ChangeContainer transaction. Reset then clears the selection,
        /// the contract and the container, so Setup must run again before the next change.
        /// </summary>
        public void SaveChanges()
        {
            foreach (var item in State.Items.Where(x => x.Selected))
            {
                if (item.PendingAllocation)
                {
                    UpdateAllocation(item);
                }
                else
                {
                    UpdateItem(item);
                }
            }
            Reset();
        }

        /// <summary>
        /// Looks the text up as an item number through the item helper. If no item is found, the
        /// advanced search is raised with the text; otherwise the matching loaded line is selected
        /// and the search text is cleared. The form is refreshed either way, and true is returned
        /// in every case.
        /// </summary>
        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            var item = itemHelper.GetItem(itemNo, StockItemIdentifierEnum.ItemNo, false);
            if (item == null)
            {
                // no item found - do advanced search
                RaiseShowAdvancedSeachItem(itemNo);
            }
            else
            {
                SelectItem(item);
                State.ItemSearchText = String.Empty;
            }
            RaiseFormStateChanged();

            return true;
        }

        /// <summary>
        /// Matches exact item numbers within the loaded lines only. Example: two lines with the
        /// same item number in different containers give a count of 2, so the user is asked for a
        /// unique item and nothing is selected.
        /// </summary>
        void SelectItem(StockItem item)
        {
            var stateItem = State.Items.Where(x => x.ItemNo == item.ItemNo).ToList();
            if (stateItem.Count() == 0)
            {
                RaiseShowMessage(ShowMessageEventArgs.MessageType.Information, string.Empty, textManager.GetItemNotFound());
            }
            else if (stateItem.Count() > 1)
            {
                RaiseShowMessage(ShowMessageEventArgs.MessageType.Information, string.Empty, textManager.GetSelectAUniqueItem());               
            }
            else
            {
                stateItem.First().Selected = true;
            }
        }

        void UpdateAllocation(ChangeContainerFormStateItem item)
        {
            // The line identifier is also the key of the pending prep record.
            var prepItem = session.DBApp.LoadSingle<ContractPrepTranInput>(item.ItemIdentifier);
            prepItem.Container = State.Container;
            session.DBApp.Save(prepItem);
        }

        void UpdateItem(ChangeContainerFormStateItem item)
        {
            var transaction = new Transaction(TransactionType.ChangeContainer);
            transaction.Parameters.Add(ParameterType.LineIdentifier, item.ItemIdentifier);       // Unique Key
            transaction.Parameters.Add(ParameterType.Container, State.Container);
            session.SaveTransaction(transaction);
        }

        /// <summary>
        /// Pending prep records are added only when live allocations are off. Sorting by container
        /// and then item number places each container's lines next to each other, which
        /// SetItemGroups relies on.
        /// </summary>
        void LoadItems()
        {
            State.Items = new List<ChangeContainerFormStateItem>();
            LoadContractItems();
            if (!session.MobileSystemOptions.LiveAllocations)
            {
                LoadPendingItems();
            }

            State.Items = State.Items.OrderBy(x => x.Container).ThenBy(x => x.ItemNo).ToList();

            SetItemGroups();
        }

        void SetItemGroups()
        {
            for (int i = State.Items.Count - 1, j = 0; j <= i; j++)
            {
                var item = State.Items[j];
                ChangeContainerFormStateItem beforeItem = null;
                ChangeContainerFormStateItem afterItem = null;
                if (j > 0)
                {
                    beforeItem = State.Items[j - 1];
                }
                if (j < i)
                {
                    afterItem = State.Items[j + 1];
                }
                if (beforeItem == null || !item.Container.Equals(beforeItem.Container))
                {
                    item.FirstInContainer = true;
                }
                if (afterItem == null || !item.Container.Equals(afterItem.Container))
                {
                    item.LastInContainer = true;
                }
            }
        }

        /// <summary>
        /// Reads State.Contract directly, so it is reached only from LoadItems after Setup has
        /// found the contract.
        /// </summary>
        void LoadContractItems()
        {
            // only allocations which are completely prepped and not removed, pending return or on hire
            foreach (var item in State.Contract.Items.Where(x => (x.Type == ContractItem.TypeEnum.Hire || x.Type == ContractItem.TypeEnum.Sale) && x.QtyPicked == x.Qty && x.Status != ContractItem.StatusEnum.Removed && x.Status != ContractItem.StatusEnum.PendingReturn && x.Status != ContractItem.StatusEnum.OnHire))
            {
                State.Items.Add(new ChangeContainerFormStateItem(item));
            }
        }

        void LoadPendingItems()
        {
            foreach (var item in session.DBApp.LoadAll<ContractPrepTranInput>())
            {
                State.Items.Add(new ChangeContainerFormStateItem(item));
            }
        }

        /// <summary>
        /// The event is raised only when it has a subscriber; every message in this class passes an
        /// empty title.
        /// </summary>
        void RaiseShowMessage(ShowMessageEventArgs.MessageType type, string title, string message)
        {
            if (ShowMessage != null)
            {
                ShowMessage(this, new ShowMessageEventArgs(type, title, message));
            }
        }

        void RaiseShowAdvancedSeachItem(string searchText)
        {
            if (ShowAdvancedSearchItem != null)
            {
                var args = new ShowAdvancedStockItemSearchEventArgs();
                args.SearchText = searchText;
                ShowAdvancedSearchItem(this, args);
            }
        }

        #endregion
    }
}

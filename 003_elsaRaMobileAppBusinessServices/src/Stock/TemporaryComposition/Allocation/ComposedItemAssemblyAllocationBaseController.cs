/*
 * Lets the user pick component items for a composing item, check their stock, allocate quantities
 * and keep the screen's state between sessions. Initialise must run first: it loads Details from a
 * saved row tagged with this class's name, or else from the group JSON given to the constructor,
 * and ItemRecId reads Details without a null check. SearchForItem turns a search result into
 * ActiveItem when the stock code allows it and the item's group matches Code, or raises
 * ShowAdvancedSearchItem when nothing is found. Save validates ActiveItem, checks stock for
 * quantities above one, then allocates it and moves it into AllocationItems on the UI thread.
 * RemoveItem posts a negative allocation.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CheckStock;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition.Allocation
{
    public class ComposedItemAssemblyAllocationBaseController : ComposedItemAssemblyAllocationControllerBindingBase, IMVVMController, IItemSearch
    {
        /// <summary>
        /// JSON of a ComposingItemDetails, used only when no saved state exists.
        /// </summary>
        private readonly string serializedGroup;
        private readonly ComposedItemStateManager stateManager;

        public ComposedItemAssemblyAllocationBaseController(IAppServices session, string serializedGroup)
        {
            // A blank group is rejected before session is checked, so that call throws
            // ArgumentException even when session is also null.
            if (string.IsNullOrWhiteSpace(serializedGroup)) { throw new ArgumentException("Value cannot be null or whitespace.", nameof(serializedGroup)); }

            this.serializedGroup = serializedGroup;
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public string ItemRecId => Details.ComposingItemRecId;
        /// <summary>
        /// Serialized again on every read, so it reflects the current AllocationItems.
        /// </summary>
        public string SerializedItems => JsonConvert.SerializeObject(AllocationItems);

        public void Initialise()
        {
            // Saved state takes precedence, so a resumed screen keeps earlier allocations rather
            // than starting again from the constructor JSON.
            Details = GetSavedState();
            Details = Details ?? JsonConvert.DeserializeObject<ComposingItemDetails>(serializedGroup);
        }

        private ComposingItemDetails GetSavedState()
        {
            ComposingItemDetails details = null;

            // SingleOrDefault gives null when no row has this tag and throws if more than one
            // does.
            var data = session.DBApp.GetTable<SerializedController>()
                .Where(a => a.Tag == nameof(ComposedItemAssemblyAllocationBaseController))
                .SingleOrDefault();

            if (data != null)
            {
                details = JsonConvert.DeserializeObject<ComposingItemDetails>(data.Data);
            }

            return details;
        }

        public void SaveState()
        {
            // The tag must match the one GetSavedState filters on, or the state is never found
            // again.
            var savedState = new SerializedController
            {
                Tag = nameof(ComposedItemAssemblyAllocationBaseController),
                Data = JsonConvert.SerializeObject(Details)
            };
            session.DBApp.Save(savedState);
        }

        public bool SearchForItem(string searchText, bool overrideConfiguredSearch = false)
        {
            var result = GetSearchResult(searchText, overrideSearchConfig: overrideConfiguredSearch);

            // If there is no usable result, the same text goes to the advanced search and the
            // method returns false.
            if (result is null || string.IsNullOrWhiteSpace(result.ItemNumber))
            {
                RaiseShowAdvancedSearchItem(searchText);
                return false;
            }

            // Only Available and AvailableOverride go on to SetActiveItem; any other code returns
            // false without a message here.
            return (result.ResultCode == TemporaryComposedStockCheckResult.Result.Available 
                || result.ResultCode == TemporaryComposedStockCheckResult.Result.AvailableOverride)
                && SetActiveItem(result);
        }

        /// <summary>
        /// An item whose GroupCode differs from this group's Code is refused with StockNotValid,
        /// and ActiveItem stays as it was.
        /// </summary>
        protected virtual bool SetActiveItem(TemporaryComposedItemStockCheckResultDTO item)
        {
            var area = item.GroupCode;

            if (area != Code)
            {
                RaiseShowMessage(MessageType.StockNotValid);
                return false;
            }

            BuildActiveItem(item);
            return true;
        }

        protected void BuildActiveItem(TemporaryComposedItemStockCheckResultDTO item)
        {
            // Unique items start at quantity 1. Others, including those where Unique is null,
            // start at 0 and need a quantity before Save, which rejects zero.
            ActiveItem = new AllocationItem
            {
                ItemNumber = item.ItemNumber,
                Description = item.Description,
                Quantity = item.Unique == true ? 1 : 0
            };
        }

        public void RemoveItem(int position, Action<Action> runOnUI)
        {
            var item = AllocationItems[position];

            var parameter = new AllocateItemParameters
            {
                ItemNumber = item.ItemNumber,
                Depot = session.Depot,
                Quantity = item.Quantity * -1
            };

            // The reversal is recorded before the line is removed from the UI list.
            session.SaveTransaction(TransactionType.AllocateItem, parameter);

            runOnUI(() => 
            {
                AllocationItems.RemoveAt(position);
            });

            RaisePropertyChanged(() => EnableQuantityControls);
            RaisePropertyChanged(() => QuantityLeftToAllocate);
            RaisePropertyChanged(() => EnableSearchControl);
        }

        public void Save(Action<Action> runOnUi)
        {
            if (ActiveItem != null)
            {
                // A zero quantity is refused and nothing is posted.
                if (ActiveItem.Quantity == 0) { RaiseShowMessage(MessageType.ZeroQuantity); return; }

                // Only quantities above one get a fresh availability check; a quantity of 1 goes
                // straight to allocation.
                if (ActiveItem.Quantity > 1 && !TryCheckAvailability(runOnUi)) { return; }

                PerformAllocation(runOnUi);
            }
        }

        private bool TryCheckAvailability(Action<Action> runOnUi)
        {
            var parameter = new CommonData.TransactionClasses.ParameterClasses.ItemNoAndQuantityParameters
            {
                ItemNo = ActiveItem.ItemNumber,
                Quantity = ActiveItem.Quantity,
                Depot = session.Depot,
                Username = session.Userlicence.Username
            };

            // A missing response makes result null, which is reported as a web error.
            var result = session.ExecuteTransaction(TransactionType.InitialTemporaryComposedStockCheck, parameter)
                ?.GetData<TemporaryComposedStockCheckResult.Result>();

            if (result is null)
            {
                RaiseShowMessage(MessageType.WebError);
                return false;
            }
            else if (result == TemporaryComposedStockCheckResult.Result.NoStockAvailable
                || result == TemporaryComposedStockCheckResult.Result.RoundingError
                || result == TemporaryComposedStockCheckResult.Result.ConnectivityError
                || result == TemporaryComposedStockCheckResult.Result.DatabaseConnnectionError)
            {
                RaiseShowMessage(MessageType.StockUnavailable);
                return false;
            }
            else if (result == TemporaryComposedStockCheckResult.Result.AvailableOverride)
            {
                // On an override result, allocation is deferred to the message's negative
                // callback. Returning false stops Save from allocating now.
                Action onNegative = () =>
                {
                    PerformAllocation(runOnUi);
                };
                RaiseShowMessage(MessageType.OverrideRequested, onNegative);
                return false;
            }

            // Any other code, including Available, lets Save proceed.
            return true;
        }

        private void PerformAllocation(Action<Action> runOnUi)
        {
            // For example, with 2 left to allocate and a quantity of 3, QuantityTooHigh is shown
            // and nothing is allocated.
            if (ActiveItem.Quantity > QuantityLeftToAllocate)
            {
                RaiseShowMessage(MessageType.QuantityTooHigh);
                return;
            }

            // If allocation fails, ActiveItem is kept so the user can retry.
            if (!TryAllocateStock(ActiveItem.ItemNumber, ActiveItem.Quantity))
            {
                return;
            }

            // The list change, clearing ActiveItem and the notifications run together through
            // runOnUi.
            runOnUi(() =>
            {
                AllocationItems.Add(ActiveItem);
                ActiveItem = null;

                RaisePropertyChanged(() => EnableQuantityControls);
                RaisePropertyChanged(() => QuantityLeftToAllocate);
                RaisePropertyChanged(() => EnableSearchControl);
            });
        }

        private void RaiseShowAdvancedSearchItem(string searchText)
        {
            // The event args are built only when someone is subscribed.
            if (ShowAdvancedSearchItem != null)
            {
                var eventArgs = new ShowAdvancedStockItemSearchEventArgs
                {
                    SearchText = searchText,
                    SearchFilter = 1,
                    GroupCode = Code,
                    Type = StockItemType.ItemComponent,
                    ShowComponentItems = true
                };
                ShowAdvancedSearchItem(this, eventArgs);
            }
        }
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        protected override void HandleOverride(TemporaryComposedItemStockCheckResultDTO data)
        {
            // SetActiveItem runs only if the user answers the override prompt negatively, and it
            // still enforces the group-code check.
            Action onNegative = () =>
            {
                SetActiveItem(data);
            };
            RaiseShowMessage(MessageType.OverrideRequested, onNegative);
        }
    }
}

/*
 * Drives the assembly of one composed item from a group template. Initialise loads the group
 * state. Each ExecuteSearch checks stock and, on Success or a confirmed override, issues one unit
 * and adds it to the first template line still short of its quantity. Once every line is full,
 * AllowSave turns true and Save posts all composing items in one AssembleItems transaction, then
 * hands off to an assembly test when the group has a test code. SaveState writes the details field
 * to the app database so GetGroupDetails can restore it, and ReverseStockIssue sends negative
 * quantities back for the issued items.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.CheckStock;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition
{
    public class ComposedItemAssemblyController : ComposedItemAssemblyControllerBindingBase, IMVVMController
    {
        /// <summary>
        /// Called with the test code and the assembled item number after a successful save, when
        /// the group has a test code.
        /// </summary>
        private readonly Action<string, string> dispatchTest;
        private readonly ComposedItemStateManager stateManager;
        /// <summary>
        /// Captured by ExecuteSearch and used later by AllocateItem, including when the override
        /// yes callback runs. ExecuteSearch must therefore have run before any allocation.
        /// </summary>
        private Action<Action> runOnUIThread;

        public ComposedItemAssemblyController(IAppServices session, string groupCode, Action<string, string> dispatchTest)
        {
            if (string.IsNullOrWhiteSpace(groupCode))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(groupCode));
            }

            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.dispatchTest = dispatchTest ?? throw new ArgumentNullException(nameof(dispatchTest));

            stateManager = new ComposedItemStateManager(session, groupCode);
        }

        /// <summary>
        /// Reads the same state field as TestCode in the binding base.
        /// </summary>
        public string AssemblyTestCode => details.AssemblyTestCode;

        /// <summary>
        /// Builds a ComposedItem for the assembled result from Name and AssembledItemNumber, with
        /// SelectedForDisassembly cleared.
        /// </summary>
        public ComposedItem CreateComposedItemObjectToSendBack()
        {
            return new ComposedItem()
            {
                SelectedForDisassembly = false,
                Description = Name,
                ItemNumber = AssembledItemNumber
            };
        }

        public void Initialise()
        {
            // Must run before any member that reads details. A paused snapshot saved under this
            // class's name takes precedence over the group's saved data.
            details = stateManager.GetGroupDetails<ComposedItemAssemblyController, ComposedItemAssemblyState>();
        }

        public void ExecuteSearch(string searchText, Action<Action> runOnUIThread)
        {
            this.runOnUIThread = runOnUIThread ?? throw new ArgumentNullException(nameof(runOnUIThread));

            // Only a Success code allocates here. Override is left to HandleOverride, which
            // allocates only if the user confirms.
            TemporaryComposedItemStockCheckResultDTO result = GetSearchResult(searchText, showStockNotFound: true, showOverride: true, overrideSearchConfig: false);

            if (result != null && result.ResultCode == TemporaryComposedStockCheckResult.Result.Success)
            {
                AllocateItem(result);
            }
        }

        public bool Save()
        {
            if (!session.Online)
            {
                RaiseShowMessage(MessageType.Offline);
                return false;
            }

            AssembleItemsParameters param = new AssembleItemsParameters()
            {
                GrpCode = details.GroupCode,
                Username = session.Userlicence.Username,
                Depot = session.Depot,
                ComposingItems = Template.SelectMany(a => a.ComposingItems).ToList(),
                ItemNumber = AssembledItemNumber
            };

            JSONResult result = session.ExecuteTransaction(TransactionType.AssembleItems, param);

            // A missing answer and an unsuccessful one are both reported as FailedToSave.
            if (result == null || !result.Success)
            {
                RaiseShowMessage(MessageType.FailedToSave);
                return false;
            }

            // Returns false both when saving failed and when a test was dispatched after a
            // successful save. It returns true only when the save succeeded and the group has no
            // test code.
            return !TryDispatchTestHandleAssemblyTest(AssembledItemNumber);
        }

        private void AllocateItem(TemporaryComposedItemStockCheckResultDTO data)
        {
            // If no open line matches, for example because the matching line already holds all its
            // units, the scan is rejected as StockNotValid before any stock is issued.
            ComposedSubGroupCompositionItem templateItem = GetTemplateItem(data);

            if (templateItem == null)
            {
                RaiseShowMessage(MessageType.StockNotValid);
                return;
            }

            // Each scan issues exactly one unit, so a line needing quantity 3 takes three
            // successful scans.
            if (!TryAllocateStock(data.ItemNumber, decimal.One))
            {
                return;
            }

            ComposingItem newItem = new ComposingItem()
            {
                ItemNumber = data.ItemNumber,
                Quantity = decimal.One
            };

            // The template change and its notification run through the UI-thread callback captured
            // by ExecuteSearch.
            runOnUIThread.Invoke(() =>
            {
                templateItem.ComposingItems.Add(newItem);
                // Notifies only when AllowSave is now true, that is, when every line's
                // TotalComposed equals its Quantity.
                if (AllowSave)
                {
                    RaisePropertyChanged(() => AllowSave);
                }
            });
        }

        /// <summary>
        /// Replaces one line's composing items wholesale. It throws when no line has the RecId, and
        /// SingleOrDefault also throws if more than one line does.
        /// </summary>
        public void UpdateComposingItems(string itemRecId, List<ComposingItem> composingItems, Action<Action> runOnUiThread)
        {
            ComposedSubGroupCompositionItem itemToUpdate = Template.SingleOrDefault(a => a.RecId == itemRecId) ?? throw new Exception("Template item not found");

            runOnUiThread.Invoke(() =>
            {
                itemToUpdate.ComposingItems = composingItems;

                // Unlike AllocateItem, this notifies AllowSave unconditionally, because a
                // replacement can make the template complete or incomplete.
                RaisePropertyChanged(() => AllowSave);
            });
        }

        private bool TryDispatchTestHandleAssemblyTest(string assembledItemNo)
        {
            // A null or blank test code means no test is dispatched.
            if (string.IsNullOrWhiteSpace(details.AssemblyTestCode))
            {
                return false;
            }

            dispatchTest(details.AssemblyTestCode, assembledItemNo);

            return true;
        }

        private ComposedSubGroupCompositionItem GetTemplateItem(TemporaryComposedItemStockCheckResultDTO item)
        {
            // Full lines are skipped first. A line then matches if its item number equals either
            // the scanned item number or its group code, so it can be filled by that exact item or
            // by an item from that group.
            return Template
                .Where(a => a.TotalComposed < a.Quantity)
                .FirstOrDefault(a => a.ItemNumber == item.ItemNumber || a.ItemNumber == item.GroupCode);
        }

        /// <summary>
        /// Sends one CheckStockLevel transaction per composing item with the quantity negated, so 1
        /// becomes -1. It goes through SaveTransaction rather than ExecuteTransaction, does not
        /// check Online, and ignores results.
        /// </summary>
        public void ReverseStockIssue()
        {
            foreach (ComposingItem item in Template.SelectMany(a => a.ComposingItems))
            {
                AllocateItemParameters param = new AllocateItemParameters()
                {
                    ItemNumber = item.ItemNumber,
                    Depot = session.Depot,
                    Quantity = item.Quantity * decimal.MinusOne
                };

                session.SaveTransaction(TransactionType.CheckStockLevel, param);
            }
        }

        public void SaveState()
        {
            // The tag must equal the class name, because ComposedItemStateManager looks up paused
            // state by typeof(TController).Name.
            SerializedController savedState = new SerializedController()
            {
                Tag = "ComposedItemAssemblyController",
                Data = JsonConvert.SerializeObject(details)
            };

            session.DBApp.Save(savedState);
        }

        /// <summary>
        /// Asks the server for the item number to use for the group code and stores it in
        /// AssembledItemNumber. Returns false when offline, on any exception, or when the number
        /// comes back blank.
        /// </summary>
        public bool TryGetItemNumber()
        {
            if (!session.Online)
            {
                return false;
            }

            GetItemNumberParameters param = new GetItemNumberParameters()
            {
                GrpCode = Code,
                DepotCode = session.Depot
            };

            try
            {
                JSONResult result = session.ExecuteTransaction(TransactionType.GetItemNumberFromGroupCode, param);
                // A null result makes this line throw, and the catch turns that into false.
                AssembledItemNumber = result.GetData<string>();

                return !string.IsNullOrWhiteSpace(AssembledItemNumber);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Defers allocation to the user's answer. The yes callback allocates the same result; with
        /// no yes, no stock is issued.
        /// </summary>
        protected override void HandleOverride(TemporaryComposedItemStockCheckResultDTO data)
        {
            Action yesAction = () => AllocateItem(data);
            RaiseShowMessage(MessageType.OverrideRequested, yesAction);
        }
    }
}

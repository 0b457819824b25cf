/*
 * Manages a group's list of composed items. Initialise loads the group state, and
 * HandleNewComposedItem adds an item passed in as JSON. SelectItem toggles items for disassembly.
 * Disassemble sends one DisassembleItems transaction per selected item, removes each from the list
 * through the UI callback, then saves the group data. CheckGroupAvailability asks the server about
 * the template's composing items at the depot. Messages go through this class's own ShowMessage
 * event, whose only code is Offline.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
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
    public class ComposedSubGroupDetailsController
        : ComposedSubGroupDetailsBindingBase, IMVVMController
    {
        private readonly IAppServices session;
        private readonly ComposedItemStateManager stateManager;

        public event EventHandler<ShowMessageEnumEventArgs<MessageType>> ShowMessage;

        public ComposedSubGroupDetailsController(IAppServices session, string groupCode)
        {
            if (string.IsNullOrWhiteSpace(groupCode))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(groupCode));
            }

            this.session = session ?? throw new ArgumentNullException(nameof(session));
            stateManager = new ComposedItemStateManager(session, groupCode);
        }

        public void Initialise()
        {
            details = stateManager.GetGroupDetails<ComposedSubGroupDetailsController, ComposedSubGroupDetails>();
        }

        public void HandleNewComposedItem(string serializedComposedItem)
        {
            ComposedItem commonDataItem = JsonConvert.DeserializeObject<ComposedItem>(serializedComposedItem);
            // Changes the list directly, without a UI-thread callback, and saves nothing.
            ComposedItems.Add(commonDataItem);
        }

        public DisassembleResult Disassemble(Action<Action> runOnUI)
        {
            if (!session.Online)
            {
                ShowMessage?.Invoke(this, new ShowMessageEnumEventArgs<MessageType>(ShowMessageEventArgsBase.MessageType.Warning, MessageType.Offline));
                // When offline, the warning is raised and Success true is returned, with nothing
                // disassembled or saved.
                return new DisassembleResult() { Success = true };
            }

            List<DisassembleResult> results = new List<DisassembleResult>();

            // ToList takes a snapshot of the selection, so items can be removed from ComposedItems
            // while looping.
            foreach (ComposedItem item in ComposedItems.Where(a => a.SelectedForDisassembly).ToList())
            {
                DisassembleResult result = DisassembleItem(item);

                if (!result.Success)
                {
                    results.Add(result);
                }

                // Each item is removed whether or not its transaction succeeded.
                runOnUI(() =>
                {
                    ComposedItems.Remove(item);
                    EnableDisassembly = ComposedItems.Any(a => a.SelectedForDisassembly) && session.Online;
                });
            }

            // Saves once, after every selected item has been sent.
            stateManager.SaveData(details);

            // Only the first failure is returned; the details of any later failures are dropped.
            if (results.Any())
            {
                foreach (DisassembleResult result in results)
                {
                    return result;
                }
            }

            return new DisassembleResult() { Success = true };
        }

        private DisassembleResult DisassembleItem(ComposedItem item)
        {
            DisassembleItemsParameters param = new DisassembleItemsParameters()
            {
                ItemNumber = item.ItemNumber,
                DateOfDisassembly = DateTime.Now,
                Depot = session.Depot,
                OverrideStockCheck = false,
                Username = session.Userlicence.Username
            };

            JSONResult result = session.ExecuteTransaction(TransactionType.DisassembleItems, param);

            if (!result.Success)
            {
                // A failure carries the server's Details text back to Disassemble.
                return new DisassembleResult() { Success = false, Details = result.Details };
            }

            return new DisassembleResult() { Success = true };
        }

        public void SelectItem(string itemNumber, bool isChecked)
        {
            // An unknown item number only skips the update; the enable flag below is still
            // recomputed.
            ComposedItem composedItem = ComposedItems.SingleOrDefault(a => a.ItemNumber == itemNumber);

            if (composedItem != null)
            {
                composedItem.SelectedForDisassembly = isChecked;
            }

            // Disassembly needs at least one selected item and a live connection.
            EnableDisassembly = ComposedItems.Any(a => a.SelectedForDisassembly) && session.Online;
        }

        public AvailChecResult CheckGroupAvailability()
        {
            CheckComposingItemsForTemplateParameters param = new CheckComposingItemsForTemplateParameters()
            {
                TemplateGroupCode = Code,
                Depot = session.Depot
            };

            JSONResult result = session.ExecuteTransaction(TransactionType.CheckComposingItemsForTemplate, param);
            List<ComposingItemsAvailability> data = result.GetData<List<ComposingItemsAvailability>>();

            // A null list gives CanAssemble false with no availability status.
            if (data == null)
            {
                return new AvailChecResult()
                {
                    CanAssemble = false
                };
            }

            return new AvailChecResult()
            {
                CanAssemble = !data.Any(),
                GroupAvailability = ComposingItemsAvailability.GetStatusFromList(data)
            };
        }

        /// <summary>
        /// Returned by Disassemble; Details is set only on failure.
        /// </summary>
        public class DisassembleResult
        {
            public bool Success { get; set; }
            public string Details { get; set; }
        }

        public class AvailChecResult
        {
            public bool CanAssemble { get; set; }
            /// <summary>
            /// Stays null when the server sent no list.
            /// </summary>
            public ComposingItemsAvailability.Available? GroupAvailability { get; set; }
        }

        public enum MessageType
        {
            Offline
        }
    }
}

/*
 * Exchanges one item on an off-hire request for another, in two stages tracked by Mode.
 * SearchForExistingItem finds unique items on the journey, and InitialItemSelected fixes the item
 * to replace and loads replacement candidates. SearchForReplacementItem then filters those
 * candidates, and ReplacementItemSelected saves the replacement with its accessories and deletes
 * the existing item with its accessories. Each search clears and refills ListItems, raises an
 * event for the UI, and selects a lone match straight away. The replacement stage depends on
 * selectedExisitingItem and the candidate lists set in the first stage, so the calls must come in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.OHR;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.OHRExchange
{
    public class OHRExchangeController
    {
        public const string NewItemRecIdKey = "NewItemRecIdKey";

        private readonly string ohrNumber;
        private readonly string journeyNumber;
        private readonly IAppServices session;
        private readonly IOffHireTextManager textManager;
        private List<OffhireRequestItem> existingItems = new List<OffhireRequestItem>();
        private List<OhrExchangeReplacementItem> replacementItems = new List<OhrExchangeReplacementItem>();
        /// <summary>
        /// Candidates that carry an InvalidItemFlag; they are never offered for selection and only
        /// explain why a replacement search found nothing.
        /// </summary>
        private List<OhrExchangeReplacementItem> invalidReplacementItems = new List<OhrExchangeReplacementItem>();
        /// <summary>
        /// Result of the latest replacement search; the index given to ReplacementItemSelected is a
        /// position in this list.
        /// </summary>
        private List<OhrExchangeReplacementItem> selectedReplacements = new List<OhrExchangeReplacementItem>();
        /// <summary>
        /// Set by InitialItemSelected; while it is null, ReplacementItemSelected does nothing.
        /// </summary>
        private OffhireRequestItem selectedExisitingItem;

        public OHRExchangeController(string journeyNumber, string ohrNumber, IAppServices session, IOffHireTextManager textManager)
        {
            // Every argument is required, so a null one fails construction at once instead of at
            // first use.
            this.journeyNumber = journeyNumber ?? throw new NullReferenceException(nameof(journeyNumber));
            this.ohrNumber = ohrNumber ?? throw new NullReferenceException(nameof(ohrNumber));
            this.session = session ?? throw new NullReferenceException(nameof(session));
            this.textManager = textManager ?? throw new NullReferenceException(nameof(textManager));
            ListItems = new List<SearchResult>();
            Mode = ModeEnum.ExistingItemSearch;
        }

        /// <summary>
        /// Display rows for the current search. Value holds the item number, so the UI can map a
        /// row back by its position.
        /// </summary>
        public List<SearchResult> ListItems { get; protected set; }

        /// <summary>
        /// Gets the existing search text.
        /// This may also be of by one or two letters if the user backspaced too quickly 
        /// </summary>
        public string ExisitingSearchText { get; private set; }

        public ModeEnum Mode { get; private set; }

        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        public event EventHandler InitialItemSearchComplete;
        public event EventHandler InitialItemFound;

        public event EventHandler ReplacementSearchComplete;
        public event EventHandler ReplacementItemFound;

        /// <summary>
        /// A single match skips the pick list and moves straight to the replacement stage. Zero or
        /// several matches leave ListItems empty or filled and raise InitialItemSearchComplete.
        /// </summary>
        public bool SearchForExistingItem(string searchText)
        {
            ExisitingSearchText = searchText;
            ListItems.Clear();
            existingItems.Clear();
            // Only unique items on this journey qualify, matched by substring of item number or
            // barcode; no case folding is done here, unlike SearchForReplacementItem.
            var search = session.DBData.GetTable<OffhireRequestItem>().Where(x => (x.JourneyNumber == journeyNumber)
                                                                                  && (x.ItemNo.Contains(searchText)
                                                                                      || x.Barcode.Contains(searchText)
                                                                                  )
                                                                                  && (x.Unique == true));
            existingItems = search.ToList();
            if (existingItems.Count == 1)
            {
                InitialItemSelected(0);
            }
            else
            {
                foreach (var item in existingItems)
                {
                    AddResult(item.ItemNo, item.ItemDesc, null);
                }

                // Resets the stage so a new existing-item search after a selection returns the UI
                // to the first step.
                Mode = ModeEnum.ExistingItemSearch;
                RaiseEvent(InitialItemSearchComplete);
            }

            return false; // Prevent user inputted text in search box
        }

        public void InitialItemSelected(int index)
        {
            if (existingItems?.Any() != true)
            {
                throw new Exception("existingItems not populated");
            }

            // With three items the valid indexes are 0 to 2; index 3 fails because 3 > 3 - 1.
            if(index < 0 || index > existingItems.Count - 1)
            {
                throw new ArgumentException("Invalid index");
            }

            Mode = ModeEnum.ReplacementItemSearch;
            selectedExisitingItem = existingItems[index];
            // Shows the chosen item number in place of the partial text the user typed.
            ExisitingSearchText = selectedExisitingItem.ItemNo;
            ListItems.Clear();
            // Candidates are loaded before InitialItemFound is raised, so handlers can already
            // search them.
            SearchForReplacementCandidates();
            RaiseEvent(InitialItemFound);
        }

        /// <summary>
        /// Filters the candidates held in memory, lower-casing both sides so matching ignores case;
        /// searchText must not be null. When nothing matches, no event is raised and ListItems
        /// stays empty.
        /// </summary>
        public bool SearchForReplacementItem(string searchText)
        {
            ListItems.Clear();
            searchText = searchText.ToLower();
            selectedReplacements = replacementItems.Where(a => a.ItemNo.ToLower().Contains(searchText) || a.Barcode.ToLower().Contains(searchText)).ToList();
            if (!selectedReplacements.Any())
            {
                // An exact item number or barcode match against an invalid candidate, not a
                // substring, triggers the message: "ab1" matches "AB1" but not "AB12".
                if (invalidReplacementItems.Any(a => string.Equals(a.ItemNo, searchText, StringComparison.OrdinalIgnoreCase) || string.Equals(a.Barcode, searchText, StringComparison.OrdinalIgnoreCase)))
                {
                    ShowMessage?.Invoke(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Information, textManager.OHRExchangeErrorTitle(), textManager.OHRExchangeInvalidItemMessageOtherOHR()));
                }
            }
            else if (selectedReplacements.Count == 1)
            {
                // Single result.  Select this item automatically
                ReplacementItemSelected(0);
            }
            else
            {
                foreach (var item in selectedReplacements)
                {
                    AddResult(item.ItemNo, item.ItemDesc, null);
                }

                RaiseEvent(ReplacementSearchComplete);
            }
            return false; // Prevent user inputted text in search box
        }

        public void ReplacementItemSelected(int index)
        {
            if (selectedExisitingItem == null)
            {
                return;
            }

            // The index is not checked here. The list positions shown by the UI come from
            // selectedReplacements, so the index is a position in that list.
            var item = selectedReplacements[index];

            // ExchangeExistingItemCIRecId links the new row to the item it replaces;
            // SearchForReplacementCandidates reads that link to drop candidates already used in an
            // exchange.
            var offhireRequestItem = new OffhireRequestItem(item, ohrNumber, journeyNumber);
            offhireRequestItem.ExchangeExistingItemCIRecId = selectedExisitingItem.ContItemRecId;
            session.DBData.Save(offhireRequestItem);
            // The replacement and its accessories are saved first. The existing item's accessory
            // tree is then removed by its ContItemRecId, and the existing item last.
            SaveNewAccessories(item);
            DeleteExistingItemAccessories(selectedExisitingItem.ContItemRecId);
            session.DBData.Delete(selectedExisitingItem);
            RaiseEvent(ReplacementItemFound);
        }

        /// <summary>
        /// This sets up candidates for replacement
        /// </summary>
        private void SearchForReplacementCandidates()
        {
            var searchResults = new List<OhrExchangeReplacementItem>();
            // Online, the candidates come from a server transaction keyed on the existing item's
            // record id; offline, OHRHelper supplies them from local data.
            if (session.Online)
            {
                var textSearch = new TextSearchParameter { SearchText = selectedExisitingItem.ContItemRecId };
                var msgJSON = JsonConvert.SerializeObject(textSearch);
                var result = (JSONResult)session.ExecuteTransaction(TransactionType.FetchNonUniqueItemsForProcessingEx, textSearch);
                // A failed transaction or a null payload leaves searchResults empty, so no
                // candidates are offered.
                if (result.Success && result.DataString != null)
                {
                    // Get the list of probable exchange items from the Dispatch system.
                    // The Dispatch system will filter out inappropriate items
                    // We will do some initial filtering here
                    // Final validation will be done by handheld when user selects item to exchange process.
                    var returnedItems = JsonConvert.DeserializeObject<List<OhrExchangeReplacementItem>>(result.DataString);
                    searchResults.AddRange(returnedItems);
                }
            }
            else
            {
                var helper = new OHRHelper(session);
                var offHireItems = helper.GetOHRExchangeCandidatesOffline(selectedExisitingItem.ContItemRecId);
                searchResults.AddRange(offHireItems);
            }

            // Do some basic checks ourselves
            var previousReplacements = session.DBData.GetTable<OffhireRequestItem>().Where(x => x.JourneyNumber == journeyNumber && x.ExchangeExistingItemCIRecId != null && x.ExchangeExistingItemCIRecId != string.Empty).ToList();
            var previousReplacementRecIds = new HashSet<string>(previousReplacements.Select(a => a.ContItemRecId));
            // A candidate's InspRecId is compared with the ContItemRecId of each earlier
            // replacement; a match means that item was already used.
            searchResults.RemoveAll(a => previousReplacementRecIds.Contains(a.InspRecId));
            // Any value in InvalidItemFlag marks the candidate invalid; only candidates with no
            // value are selectable.
            replacementItems = searchResults.Where(a => !a.InvalidItemFlag.HasValue).ToList();
            invalidReplacementItems = searchResults.Where(a => a.InvalidItemFlag.HasValue).ToList();
        }

        /// <summary>
        /// Both callers pass null for subGroup.
        /// </summary>
        private void AddResult(string itemNo, string description, string subGroup)
        {
            var title = TextHelper.AppendDetails(string.Empty, true, textManager.ItemNumber(), itemNo);
            var details = TextHelper.AppendDetails(string.Empty, false, textManager.SubGroup(), subGroup);
            var details2 = TextHelper.AppendDetails(string.Empty, false, string.Empty, description);
            ListItems.Add(new SearchResult { Value = itemNo, Title = title, Details = details, Details2 = details2 });
        }

        private void RaiseEvent(EventHandler eventToRaise)
        {
            // Skips the call when no handler is attached.
            eventToRaise?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Depth-first: for item A with accessory B, which holds C, C is deleted before B.
        /// </summary>
        private void DeleteExistingItemAccessories(string contItemRecId)
        {
            var accessories = session.DBData.GetTable<OffhireRequestItem>().Where(x => x.JourneyNumber == journeyNumber && x.ParentContItemRecId == contItemRecId);
            foreach (var accessory in accessories)
            {
                DeleteExistingItemAccessories(accessory.ContItemRecId);
                session.DBData.Delete(accessory);
            }
        }

        /// <summary>
        /// Saves deeper accessories before their parent. Accessories get no
        /// ExchangeExistingItemCIRecId link; only the top replacement item carries it.
        /// </summary>
        private void SaveNewAccessories(OhrExchangeReplacementItem item)
        {
            foreach (var replacementItem in item.Accessories)
            {
                SaveNewAccessories(replacementItem);
                var offhireRequestItem = new OffhireRequestItem(replacementItem, ohrNumber, journeyNumber);
                session.DBData.Save(offhireRequestItem);
            }
        }

        public enum ModeEnum
        {
            ExistingItemSearch,
            ReplacementItemSearch
        }
    }
}

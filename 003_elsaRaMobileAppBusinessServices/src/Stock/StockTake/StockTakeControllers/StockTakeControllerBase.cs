/*
 * Holds the state and actions behind a stock-take form: choosing a depot, loading items and their
 * counts, recording counts, and committing them. Initialize restores a saved StockTakeFormState
 * from the app database. LoadItems instead rebuilds the items from the local StockTake and
 * StockTakeCount tables, first asking the helper to load items online when the session is online.
 * UpdateItem and CancelCount change counts in memory, and SaveState writes the state, items and
 * counts back. PrepareSave gives the caller the Commit and CountUncountedItems actions, and Commit
 * turns counted items into transactions while also updating the local tables. Subclasses supply
 * the depot filter and the barcode lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeInterfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeState;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeControllers
{
    public abstract class StockTakeControllerBase
    {
        #region "declarations"

        /// <summary>
        /// Reused by every Commit; its parameter list is replaced at the start of each call, so no
        /// earlier batch carries over.
        /// </summary>
        private readonly StockTakeParameters stoTakeResults = new StockTakeParameters();
        /// <summary>
        /// Filled by GetDepotList. SetDepot indexes into it with a dictionary key, so each key
        /// FindDepots hands out must equal the code's position here; the corporate FindDepots keeps
        /// this by counting from zero.
        /// </summary>
        protected List<string> depotCodes;
        protected IAppServices session;

        private readonly IStockTakeHelper stockTakeHelper;
        private readonly IStockTakeTextManager textManager;

        #endregion "declarations""

        /// <summary>
        /// Each dependency is required; a null one throws NullReferenceException carrying the
        /// parameter's name.
        /// </summary>
        protected StockTakeControllerBase(IAppServices session, IStockTakeHelper stockTakeHelper, IStockTakeTextManager textManager)
        {
            this.session = session ?? throw new NullReferenceException("session");
            this.stockTakeHelper = stockTakeHelper ?? throw new NullReferenceException("stockTakeHelper");
            this.textManager = textManager ?? throw new NullReferenceException("textManager");
        }

        #region "form callbacks"

        public event EventHandler FormStateChanged;

        public StockTakeFormState State { get; set; }

        public int CurrentDepotId { get; set; }

        #endregion "form callbacks""

        #region "public"

        /// <summary>
        /// Keys are positions and values read "Code - Name". Depot codes are rebuilt as a side
        /// effect, and CurrentDepotId is set when a depot matches State.Depot, so State must be
        /// loaded first.
        /// </summary>
        public Dictionary<int, string> GetDepotList()
        {
            var results = new Dictionary<int, string>();
            var depots = session.DBData.LoadAll<Depot>();

            depotCodes = new List<string>();

            var iDepot = 0;
            FindDepots(depots, results, iDepot);
            return results;
        }

        /// <summary>
        /// Example: a depot with Code "D1" and Name "Main" at count 0 adds entry 0 → "D1 - Main"
        /// and appends "D1" at index 0 of depotCodes.
        /// </summary>
        protected void AddDepotsToList(Dictionary<int, string> result, int count, Depot depot)
        {
            result.Add(count, depot.Code + " - " + depot.Name);
            depotCodes.Add(depot.Code);
            // State.Depot must not be null here, or Equals throws.
            if (State.Depot.Equals(depot.Code))
                CurrentDepotId = count;
        }

        /// <summary>
        /// A saved state that already has items loaded gets its items and their counts back from
        /// the app database; otherwise only the depot is defaulted from the session.
        /// </summary>
        public void Initialize()
        {
            State = session.DBApp.LoadSingle<StockTakeFormState>();

            if (State.State == StockTakeFormState.StateEnum.ItemsLoaded)
            {
                State.Items = session.DBApp.LoadAll<StockTakeFormStateItem>();

                foreach (var item in State.Items)
                    item.Counts = session.DBApp.GetTable<StockTakeFormStateCount>().Where(x => x.StockTakeItemKey == item.Key).ToList();
            }
            else
                State.Depot = session.Depot;
        }

        /// <summary>
        /// Writes the single state record, then every item, then all items' counts flattened into
        /// one list.
        /// </summary>
        public void SaveState()
        {
            session.DBApp.FlushSingle(State);
            session.DBApp.Flush(State.Items);
            session.DBApp.Flush(State.Items.SelectMany(x => x.Counts));
        }

        /// <summary>
        /// Discards any items in memory and rebuilds them from the local data tables.
        /// </summary>
        public void LoadItems()
        {
            State.Items = new List<StockTakeFormStateItem>();

            // Outside the corporate product the username is empty, so only rows with an empty
            // Username are picked up.
            var username = GetUsername();

            if (session.Online)
                stockTakeHelper.LoadItemsOnline(State.Depot, username);
            
            var items = session.DBData.GetTable<CommonData.Models.StockTake>().Where(x => x.Username == username);
            var names = session.DBData.GetTable<Barcode>();

            // Create the items from the Stock Take items.
            foreach (var item in items)
            {
                var newItem = new StockTakeFormStateItem(item);
                State.Items.Add(newItem);

                // Counts belong to an item through StockTakeElsaRaRecId matching the item's
                // ElsaRaRecId.
                var counts = session.DBData.GetTable<StockTakeCount>().Where(x => x.StockTakeElsaRaRecId == item.ElsaRaRecId);
                foreach (var count in counts)
                {
                    newItem.AddCount(count);
                }
            }

            // Makes every new item visible before the state is marked as loaded.
            ShowCounted();

            State.State = StockTakeFormState.StateEnum.ItemsLoaded;
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Passes true to SetVisible on every item and notifies the form.
        /// </summary>
        public void ShowCounted()
        {
            State.Items.ForEach(x => x.SetVisible(true));
            RaiseFormStateChanged();
        }

        public void HideCounted()
        {
            State.Items.ForEach(x => x.SetVisible(false));
            RaiseFormStateChanged();
        }

        /// <summary>
        /// depotId is a key from GetDepotList; a key outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetDepot(int depotId)
        {
            State.Depot = depotCodes[depotId];
        }

        public List<StockTakeFormStateItem> GetVisibleItems()
        {
            // Ordered by ItemNo as a string.
            return State.Items.Where(x => x.Visible).OrderBy(x => x.ItemNo).ToList();
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        public StockTakeFormStateItem GetItemFromKey(string key)
        {
            return State.Items.FirstOrDefault(x => x.Key == key);
        }

        public abstract StockTakeFormStateItem GetItemFromBarcodeOrNumber(string barcode);

        /// <summary>
        /// The three lists are parallel and indexed by reference1s, so the others must be at least
        /// as long. Each entry updates the count whose Reference1 matches ignoring case, or adds a
        /// new count. Example: an item holding a count for "A", with reference1s ["a","B"] and
        /// counts [5,2], gets A set to 5 and a new count B of 2. reference2s is only used for new
        /// counts. An unknown key changes nothing; a found item is marked counted even when the
        /// lists are empty.
        /// </summary>
        public void UpdateItem(string key, List<string> reference1s, List<string> reference2s, List<double> counts)
        {
            if (GetItemFromKey(key) is StockTakeFormStateItem item)
            {
                for (var i = 0; i < reference1s.Count; i++)
                {
                    var count = item.Counts.Where(x => x.Reference1.Equals(reference1s[i], StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                    if (count == null)
                        item.AddCount(reference1s[i], reference2s[i], counts[i]);
                    else
                        count.Count = counts[i];
                }

                item.Counted = true;
            }
        }

        public bool CheckMultipleCountOption()
        {
            return session.SystemOptions.StockTakeMultipleCount;
        }

        public bool CheckShowReferenceFields()
        {
            return session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Office;
        }

        /// <summary>
        /// Calls SetCountedZero on each item not yet counted, so a later Commit includes it.
        /// </summary>
        public void CountUncountedItems()
        {
            foreach (var item in State.Items.Where(x => !x.Counted))
                item.SetCountedZero();
        }

        /// <summary>
        /// Drops counts entered on the device, zeroes counts that came from the server, and reports
        /// the new number of items left.
        /// </summary>
        public void CancelCount(StockTakeFormStateItem item)
        {
            item.Counted = false;
            item.Counts.RemoveAll(x => !x.FromServer);
            item.Counts.ForEach(x => x.Count = 0);
            RaiseItemUpdated(item);
        }

        /// <summary>
        /// Only counted items are committed, with one pass per count.
        /// </summary>
        public void Commit()
        {
            stoTakeResults.parameters = new List<StockTakeParameter>();

            foreach (var item in State.Items.Where(x => x.Counted))
            {
                foreach (var count in item.Counts)
                {
                    // Corporate sessions get one transaction per count; otherwise the count is
                    // added to the batch.
                    if (session.IsCorporate)
                        CreateTransaction(item, count);
                    else
                        stoTakeResults.parameters.Add(BuildParameter(item, count));

                    SaveLocalItem(item, count);
                }
            }

            // The batch is sent as a single JSON transaction only for office sessions holding at
            // least one parameter.
            if (session.IsOffice && stoTakeResults.parameters.Any())
            {
                var resultsJSON = JsonConvert.SerializeObject(stoTakeResults);
                CreateTransaction(resultsJSON);
            }
        }

        public void ResetState()
        {
            // Replaces the whole state; items, depot and list position start from the new object's
            // defaults.
            State = new StockTakeFormState();
        }

        /// <summary>
        /// Stores the position, then persists the entire state through SaveState.
        /// </summary>
        public void SaveListViewPosition(int position = 0)
        {
            State.ListViewPosition = position;
            SaveState();
        }

        #endregion "public"

        #region "private"

        /// <summary>
        /// Carries the item's record id and number, the count's two references and quantity, and
        /// the current multiple-count option.
        /// </summary>
        private void CreateTransaction(StockTakeFormStateItem item, StockTakeFormStateCount count)
        {
            var t = new Transaction(TransactionType.StockTake);
            t.Parameters.Add(ParameterType.RecordId, item.ElsaRaRecId);
            t.Parameters.Add(ParameterType.Reference1, count.Reference1);
            t.Parameters.Add(ParameterType.Reference2, count.Reference2);
            t.Parameters.Add(ParameterType.Count, count.Count);
            t.Parameters.Add(ParameterType.MultipleCount, CheckMultipleCountOption());
            t.Parameters.Add(ParameterType.ItemNo, item.ItemNo);

            session.SaveTransaction(t);
        }

        /// <summary>
        /// The whole serialized batch travels in the single bResults parameter.
        /// </summary>
        private void CreateTransaction(string resultsJSON)
        {
            var t = new Transaction(TransactionType.StockTake);
            t.Parameters.Add(ParameterType.bResults, resultsJSON);

            session.SaveTransaction(t);
        }

        /// <summary>
        /// HasCount is always true, because only counts from counted items reach here;
        /// CountQtyAfter is the counted quantity.
        /// </summary>
        private StockTakeParameter BuildParameter(StockTakeFormStateItem item, StockTakeFormStateCount count)
        {
            var param = new StockTakeParameter
            {
                ElsaRaRecId = item.ElsaRaRecId,
                CountReference1 = count.Reference1,
                CountReference2 = count.Reference2,
                HasCount = true,
                CountQtyAfter = count.Count,
                ItemNo = item.ItemNo,
            };

            return param;
        }

        /// <summary>
        /// Nothing is saved when no local StockTake row has the item's ElsaRaRecId. The count row
        /// is matched by record id and an exact Reference1, unlike UpdateItem's case-insensitive
        /// match, and is created when missing. Called once per count, so the item row is saved once
        /// for each of its counts.
        /// </summary>
        private void SaveLocalItem(StockTakeFormStateItem stateItem, StockTakeFormStateCount stateCount)
        {
            var localStockTakeItem = session.DBData.GetTable<CommonData.Models.StockTake>().FirstOrDefault(x => x.ElsaRaRecId == stateItem.ElsaRaRecId);
            if (localStockTakeItem != null)
            {
                localStockTakeItem.Counted = stateItem.Counted;
                session.DBData.Save(localStockTakeItem);

                var localStockTakeItemCount = session.DBData.GetTable<StockTakeCount>().FirstOrDefault(x => x.StockTakeElsaRaRecId == stateItem.ElsaRaRecId && x.Reference1 == stateCount.Reference1);

                if (localStockTakeItemCount == null)
                {
                    localStockTakeItemCount = new StockTakeCount { StockTakeElsaRaRecId = stateItem.ElsaRaRecId };
                }

                localStockTakeItemCount.Reference1 = stateCount.Reference1;
                localStockTakeItemCount.Reference2 = stateCount.Reference2;
                localStockTakeItemCount.Count = stateCount.Count;

                session.DBData.Save(localStockTakeItemCount);
            }
        }

        private void RaiseItemUpdated(StockTakeFormStateItem item)
        {
            if (ItemUpdated != null)
            {
                // The number of uncounted items, say 3, is inserted into the ItemsLeft format
                // string.
                var itemsLeft = string.Format(textManager.ItemsLeft(), State.Items.Count(x => !x.Counted).ToString());
                ItemUpdated(this, new ItemUpdatedEventArgs(item, itemsLeft));
            }
        }

        /// <summary>
        /// Only the corporate product filters stock-take rows by the licensed user's name.
        /// </summary>
        private string GetUsername()
        {
            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate)
                return session.Userlicence.Username;

            return string.Empty;
        }

        /// <summary>
        /// AreAllItemsCounted lets the caller decide whether to run CountUncountedItems before
        /// CommitSaveTransaction.
        /// </summary>
        public ValidationResults PrepareSave()
        {
            var vr = new ValidationResults
            {
                AreAllItemsCounted = State.Items.All(x => x.Counted),
                CommitSaveTransaction = Commit,
                CountUncountedItems = CountUncountedItems
            };
            return vr;
        }

        #region "events"

        /// <summary>
        /// Raised only through CancelCount, and only when something is subscribed.
        /// </summary>
        public event EventHandler<ItemUpdatedEventArgs> ItemUpdated;
        public class ItemUpdatedEventArgs : EventArgs
        {
            public ItemUpdatedEventArgs(StockTakeFormStateItem item, string message)
            {
                Item = item;
                Message = message;
            }

            public StockTakeFormStateItem Item { get; set; }
            public string Message { get; set; }
        }

        public class ValidationResults
        {
            public bool AreAllItemsCounted { get; set; }
            public Action CountUncountedItems { get; set; }
            public Action CommitSaveTransaction { get; set; }
        }

        #endregion "events"

        #endregion "private"

        #region "abstract"

        /// <summary>
        /// Implementations call AddDepotsToList for each depot to offer, passing the key to use;
        /// GetDepotList passes 0 to start from.
        /// </summary>
        protected abstract void FindDepots(List<Depot> depots, Dictionary<int, string> result, int count);

        #endregion "abstract"
    }
}

/*
 * Search controller for view models where the web transaction returns one type and the list shows
 * another. ExecuteSearch reads the local database when the session is offline. Otherwise it calls
 * the web transaction and hands each deserialized record to the subclass's SaveResult, which
 * decides what to store and what to add to the returned list. The returned items stay hidden until
 * the caller passes them to UpdateResultsList. SelectItem converts the chosen row to a string for
 * the delegate supplied at construction.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace elsaRa.Mobile.AppBusinessServices.Search
{
    public abstract class MVVMSearchControllerBase<TResultItems, TTransactionResullts> : MVVMSearchControllerBaseBindings, IMVVMSearchController<TResultItems>, IMVVMController
    {
        protected IAppServices session;
        private readonly Action<string> openDetailsActivity;

        public ObservableCollection<TResultItems> Results { get; set; } = new ObservableCollection<TResultItems>();

        protected MVVMSearchControllerBase(IAppServices session, Action<string> openDetailsActivity)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.openDetailsActivity = openDetailsActivity ?? throw new ArgumentNullException(nameof(openDetailsActivity));
        }

        public void Initialise()
        {
        }

        public abstract TransactionType SearchTransactionType { get; }

        protected abstract string GetSerializedParameters();
        protected abstract void SaveResult(TTransactionResullts webResult, List<TResultItems> searchResults);
        protected abstract string GetDetailsData(TResultItems selectedItem);
        protected abstract IEnumerable<TResultItems> GetItemsFromInternalDb(string searchText);

        public IEnumerable<TResultItems> ExecuteSearch()
        {
            if (!session.Online)
            {
                return SearchOffLine();
            }
            return SearchOnline();
        }

        /// <summary>
        /// Clears and refills the existing collection, so anything bound to Results sees the
        /// change.
        /// </summary>
        public void UpdateResultsList(IEnumerable<TResultItems> newItems)
        {
            Results.Clear();
            foreach (var newItem in newItems)
            {
                Results.Add(newItem);
            }
        }

        /// <summary>
        /// An out-of-range index still sets SelectedIndex before the indexer throws.
        /// </summary>
        public void SelectItem(int index)
        {
            SelectedIndex = index;
            TResultItems item = Results[index];
            var details = GetDetailsData(item);
            this.openDetailsActivity.Invoke(details);
        }

        protected virtual JSONResult GetWebResult()
        {
            return session.ExecuteTransaction(SearchTransactionType, GetSerializedParameters());
        }

        protected IEnumerable<TResultItems> SearchOnline()
        {
            var result = new List<TResultItems>();
            // Normalised before GetWebResult, so subclasses that serialise SearchText never send
            // null.
            SearchText = SearchText ?? string.Empty;

            var webResult = GetWebResult();

            // A failed call or missing data gives an empty list; SaveResult runs once per record,
            // in the order received.
            if (webResult.Success && webResult.DataString != null)
            {
                foreach (var item in JsonConvert.DeserializeObject<List<TTransactionResullts>>(webResult.DataString))
                {
                    SaveResult(item, result);
                }
            }
            return result;
        }

        protected IEnumerable<TResultItems> SearchOffLine()
        {
            return GetItemsFromInternalDb(SearchText);
        }
    }
}

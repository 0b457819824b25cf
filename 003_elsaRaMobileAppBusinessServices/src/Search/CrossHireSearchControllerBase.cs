/*
 * Search controller for view models whose results come from a web transaction or, when the session
 * is offline, from the local database. ExecuteSearch picks the source and returns the items
 * without touching Results; callers pass them to UpdateResultsList to show them. Online results
 * are written to the local database, each replacing the rows matched by the subclass filter, so a
 * later offline search can find them. SelectItem turns the chosen row into a string and hands it
 * to the delegate given at construction.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace elsaRa.Mobile.AppBusinessServices.Search
{
    public abstract class CrossHireSearchControllerBase<TResultItems>
        : MVVMSearchControllerBaseBindings, IMVVMController, IMVVMSearchController<TResultItems>, IListSearchResults<TResultItems>
        where TResultItems : ModelBase, ISearchResult, new()
    {
        protected readonly IAppServices session;
        private readonly Action<string> openDetailsActivity;

        public ObservableCollection<TResultItems> Results { get; set; } = new ObservableCollection<TResultItems>();

        public CrossHireSearchControllerBase(IAppServices session, Action<string> openDetailsActivity)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.openDetailsActivity = openDetailsActivity ?? throw new ArgumentNullException(nameof(openDetailsActivity));
        }

        public void Initialise()
        {
        }

        public abstract TransactionType SearchTransactionType { get; }

        protected abstract Expression<Func<TResultItems, bool>> GetFilter(TResultItems input);
        protected abstract IEnumerable<TResultItems> GetItemsFromInternalDb(string searchText);
        protected abstract string GetDetailsData(TResultItems selectedItem);
        protected abstract string GetSerializedParameters();

        /// <summary>
        /// Empties and refills the same collection instead of assigning a new one, so bindings to
        /// Results keep working.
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
        /// SelectedIndex is set before the lookup, so an index outside Results still updates it
        /// before the indexer throws.
        /// </summary>
        public void SelectItem(int index)
        {
            SelectedIndex = index;
            TResultItems item = Results[index];
            var details = GetDetailsData(item);
            this.openDetailsActivity.Invoke(details);
        }

        public IEnumerable<TResultItems> ExecuteSearch()
        {
            if (!session.Online)
            {
                return SearchOffLine();
            }
            return SearchOnline();
        }

        protected virtual IEnumerable<TResultItems> SearchOnline()
        {
            var result = new List<TResultItems>();
            // Null search text becomes empty before the request is built, because
            // GetSerializedParameters in subclasses may read SearchText.
            SearchText = SearchText ?? string.Empty;
            var webResult = GetWebResult();
            if (webResult.Success)
            {
                foreach (TResultItems item in JsonConvert.DeserializeObject<List<TResultItems>>(webResult.DataString))
                {
                    // Removes stored rows that match the filter for this item before saving it, so
                    // a repeated search replaces local copies instead of duplicating them.
                    Expression<Func<TResultItems, bool>> filter = GetFilter(item);
                    session.DBData.DeleteByFilter(filter);
                    session.DBData.Save(item);
                    result.Add(item);
                }
            }
            return result;
        }

        protected IEnumerable<TResultItems> SearchOffLine()
        {
            return GetItemsFromInternalDb(SearchText);
        }

        protected virtual JSONResult GetWebResult()
        {
            return session.ExecuteTransaction(SearchTransactionType, GetSerializedParameters());
        }
    }
}

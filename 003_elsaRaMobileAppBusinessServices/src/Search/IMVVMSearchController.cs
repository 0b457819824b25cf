/*
 * Declares a results holder limited to ISearchResult items and a search controller. ExecuteSearch
 * returns items rather than storing them, and UpdateResultsList takes items, so producing results
 * and showing them are separate calls.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using elsaRa.Mobile.CommonData.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.Search;

public interface IListSearchResults<TResults> where TResults : ISearchResult
{
    ObservableCollection<TResults> Results { get; set; }
}

public interface IMVVMSearchController<TResultItems>
{
    string SearchText { get; set; }

    IEnumerable<TResultItems> ExecuteSearch();

    void UpdateResultsList(IEnumerable<TResultItems> newItems);

    void SelectItem(int position);
}

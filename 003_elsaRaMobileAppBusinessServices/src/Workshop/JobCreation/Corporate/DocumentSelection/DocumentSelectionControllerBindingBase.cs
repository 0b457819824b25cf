/*
 * Bindable search state for document selection: the text and the result collection both start
 * empty, not null, so bindings work before any search.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.DocumentSelection
{
    public class DocumentSelectionControllerBindingBase : ViewModelBase
    {
        public string SearchText { get; set; } = string.Empty;
        public ObservableCollection<SearchResult> Results { get; set; } = new ObservableCollection<SearchResult>();
    }
}

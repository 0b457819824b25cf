/*
 * Holds the search text and the result list bound to the item selection screen; neither property
 * raises a change event, so views follow Results only through the ObservableCollection's own
 * notifications.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection
{
    public class ItemSelectionControllerBindingBase : ViewModelBase
    {
        public string SearchText { get; set; } = string.Empty;

        public ObservableCollection<SearchResult> Results { get; set; } = new ObservableCollection<SearchResult>();
    }
}

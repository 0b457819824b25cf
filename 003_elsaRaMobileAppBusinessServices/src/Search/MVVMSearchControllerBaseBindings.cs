/*
 * Bindable search state shared by the search controllers: the search text and the selected row,
 * each reported through MVVM Light property change notification.
 */
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.Search
{
    public class MVVMSearchControllerBaseBindings : ViewModelBase
    {
        private string searchText;
        private int selectedIndex;

        public string SearchText
        {
            get => searchText;
            // Raises the notification on every set, even when the value is unchanged.
            set
            {
                searchText = value;
                RaisePropertyChanged(() => SearchText);
            }
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                selectedIndex = value;
                RaisePropertyChanged(() => SelectedIndex);
            }
        }
    }
}

/*
 * Holds the bindable current and new location strings for the unique-item transfer screen. Each
 * setter stores the value and raises PropertyChanged every time, even when the value has not
 * changed.
 */
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.Transfer
{
    public class TranserUniqueItemsBindingProperties : ViewModelBase
    {
        #region Data Properties

        private string newLocation;
        private string currentLocation;

        public string NewLocation
        {
            get => newLocation;
            set
            {
                newLocation = value;
                RaisePropertyChanged(() => NewLocation);
            }
        }

        public string CurrentLocation
        {
            get => currentLocation;
            set
            {
                currentLocation = value;
                RaisePropertyChanged(() => CurrentLocation);
            }
        }

        #endregion
    }
}

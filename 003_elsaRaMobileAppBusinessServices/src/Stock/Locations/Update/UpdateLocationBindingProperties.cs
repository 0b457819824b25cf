/*
 * Holds the bindable fields shared by the location update screens: the item label, the current and
 * new locations, and the location separator. Each setter raises PropertyChanged on every
 * assignment, including the assignments made while the base controller is being constructed.
 */
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update
{
    public class UpdateLocationBindingProperties : ViewModelBase
    {
        #region Data Properties

        private string itemDetails;
        private string newLocation;
        private string currentLocation;
        private string locationSeparator;

        public string ItemDetails
        {
            get => itemDetails;
            set
            {
                itemDetails = value;
                RaisePropertyChanged(()=> ItemDetails);
            }
        }

        public string NewLocation
        {
            get => newLocation;
            set
            {
                newLocation = value;
                RaisePropertyChanged(()=> NewLocation);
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
        
        /// <summary>
        /// Set by UpdateNewNonUniqueLocationController from the system options. The unique and
        /// plain non-unique update controllers do not set it.
        /// </summary>
        public string LocationSeparator
        {
            get => locationSeparator;
            set
            {
                locationSeparator = value;
                RaisePropertyChanged(() => LocationSeparator);
            }
        }
        
        #endregion
    }
}

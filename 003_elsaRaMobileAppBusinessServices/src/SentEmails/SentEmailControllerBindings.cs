/*
 * Bindable state for the sent email list: the collection that is shown and the date range, whose
 * two setters report changes through MVVM Light.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.ObjectModel;

namespace elsaRa.Mobile.AppBusinessServices.SentEmails
{
    public class SentEmailControllerBindings : ViewModelBase
    {
        private DateTime startDate;
        private DateTime endDate;

        /// <summary>
        /// Plain auto-property: replacing the collection raises no property change notification.
        /// </summary>
        public ObservableCollection<MobileEmailModel> SentEmails { get; set; }

        public DateTime StartDate
        {
            get => startDate;
            set
            {
                startDate = value;
                RaisePropertyChanged(() => StartDate);
            }
        }

        public DateTime EndDate
        {
            get => endDate;
            set
            {
                endDate = value;
                RaisePropertyChanged(() => EndDate);
            }
        }
    }
}

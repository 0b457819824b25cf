using GalaSoft.MvvmLight;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.ObjectModel;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.ScheduleList
{
    /// <summary>
    /// The bindings used for this controller
    /// </summary>
    public class MyScheduleControllerBindings : ViewModelBase
    {
        /// <summary>
        /// The list of items returned from search criteria
        /// </summary>
        public ObservableCollection<OperatedPlantJob> MyScheduleListItems { get; set; }

        /// <summary>
        /// Every setter raises property change so the date pickers stay in step when the controller
        /// restores or moves the range.
        /// </summary>
        private DateTime startDate;

        /// <summary>
        /// The start date to use when retrieving list from server
        /// </summary>
        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                // The expression overload takes the property name from the lambda, so renaming the
                // property keeps the notification correct.
                RaisePropertyChanged(() => StartDate);
            }
        }

        private DateTime endDate;

        /// <summary>
        /// The end date to use when retrieving list from server
        /// </summary>
        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                // EndDate is not checked against StartDate here; LoadList does that check.
                RaisePropertyChanged(() => EndDate);
            }
        }
    }
}

/*
 * Holds the bindable fields of the unavailability request form; each setter stores its value and
 * raises PropertyChanged. UnavailabilityRequestController overrides RaisePropertyChanged, so every
 * raise here also clears that controller's NewRequest flag. Dates and times are kept as separate
 * DateTime values.
 */
using System;
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.UnavailabilityRequest
{
    public class UnavailabilityRequestControllerBindings : ViewModelBase
    {
        #region Bindings

        private DateTime startDate;
        private DateTime endDate;
        private DateTime startTime;
        private DateTime endTime;
        private int unavailabilityReasonIndex;
        private string notes;
        private string description;

        /// <summary>
        /// Raises a change even when the value is the same, so reassigning an equal date still
        /// clears NewRequest in the derived controller.
        /// </summary>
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

        public DateTime StartTime
        {
            get => startTime;
            set
            {
                startTime = value;
                RaisePropertyChanged(() => StartTime);
            }
        }

        public DateTime EndTime
        {
            get => endTime;
            set
            {
                endTime = value;
                RaisePropertyChanged(() => EndTime);
            }
        }

        /// <summary>
        /// The only setter here that ignores an unchanged value, so setting the same index raises
        /// nothing and leaves NewRequest as it was.
        /// </summary>
        public int UnavailabilityReasonIndex
        {
            get => unavailabilityReasonIndex;
            set
            {
                if (value == unavailabilityReasonIndex)
                {
                    return;
                }

                unavailabilityReasonIndex = value;
                RaisePropertyChanged(() => UnavailabilityReasonIndex);
            }
        }

        public string Notes
        {
            get => notes;
            set
            {
                notes = value;
                RaisePropertyChanged(() => Notes);
            }
        }

        public string Description
        {
            get => description;
            set
            {
                description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        #endregion Bindings
    }
}

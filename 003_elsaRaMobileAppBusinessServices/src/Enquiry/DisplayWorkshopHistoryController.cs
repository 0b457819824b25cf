/*
 * Unpacks a JSON WorksOrderHistoryItem into string and flag properties for a history dialog. All
 * display values are set once in the constructor. Each property setter stores its value and raises
 * PropertyChanged, so anything bound sees each assignment. Items with a non-blank STCode show a
 * last-serviced date and a service type, with the interval and service type flags set true. Other
 * items show the job item date with both flags false. Initialise does nothing.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Enquiry
{
    /// <summary>
    /// Provides a view model for <see cref="WorksOrderHistoryItem"/> and converts the string to items and display properties.
    /// Used in <see cref="IViewWorkshopHistoryDialog"/>.
    /// </summary>
    public class DisplayWorkshopHistoryController : ViewModelBase, IMVVMController
    {
        private WorksOrderHistoryItem item;
        private string title, date, interval, status, description, site, meter, labour, mechanic, notes, parts, testCode;

        private bool intervalVisible;
        private bool serviceTypeVisible;
        private string serviceType;

        /// <summary>
        /// notServicedTranslation is the text shown as Date when an item with an STCode has
        /// LastServiced equal to NullDate.nullDate. Unlike the other two arguments, it is not
        /// checked.
        /// </summary>
        public DisplayWorkshopHistoryController(string serializedItem, string notServicedTranslation, string stateKey)
        {
            // Null, empty or whitespace input throws NullReferenceException with the parameter
            // name before anything is deserialized.
            if (string.IsNullOrWhiteSpace(serializedItem))
            {
                throw new NullReferenceException(nameof(serializedItem));
            }

            if (string.IsNullOrWhiteSpace(stateKey))
            {
                throw new NullReferenceException(nameof(stateKey));
            }

            this.StateKey = stateKey;
            this.item = JsonConvert.DeserializeObject<WorksOrderHistoryItem>(serializedItem);
            // Title joins the job number and item type name with one space. For example, "1042"
            // and "Service" give "1042 Service".
            this.Title = item.JobNo + " " + item.JobItemTypeName;

            if(!string.IsNullOrWhiteSpace(item.STCode))
            {
                // When LastServiced equals NullDate.nullDate, the translated text is shown instead
                // of a formatted date.
                if (item.LastServiced == NullDate.nullDate)
                {
                    this.Date = notServicedTranslation;
                }
                else
                {
                    this.Date = item.LastServiced.ToShortDateString();
                }

                // ServiceType is the code alone, or the code plus " - " and the description when a
                // description exists. For example, "A1" and "Annual" give "A1 - Annual".
                ServiceType = item.ServiceTypeCode;

                if(!string.IsNullOrWhiteSpace(item.ServiceTypeDescription))
                {
                    ServiceType += " - " + item.ServiceTypeDescription;
                }

                IntervalVisible = true;
                ServiceTypeVisible = true;
            }
            else
            {
                // Without an STCode, the job item date is shown and ServiceType stays null.
                this.Date = item.JobItemDate.ToShortDateString();
                IntervalVisible = false;
                ServiceTypeVisible = false;
            }

            // Interval, Labour and Meter are turned into text with ToString, so their format
            // depends on their type and the current culture. Interval is filled even when
            // IntervalVisible is false.
            this.Interval = item.Interval.ToString();
            this.Status = item.StatusName;

            this.TestCode = item.TestCode;
            this.Labour = item.Labour.ToString();
            this.Parts = item.Parts;
            this.Meter = item.Meter.ToString();
            this.Notes = item.Notes;
            this.Mechanic = item.Mechanic;
            this.Description = item.Description;
            this.Site = item.JobSite;
        }

        /// <summary>
        /// StateKey is a plain auto-property and raises no change notice, unlike the properties in
        /// the region below.
        /// </summary>
        public string StateKey { get; set; }

        #region Properties

        /// <summary>
        /// Every property in this region follows one pattern. The setter stores the value and
        /// raises PropertyChanged without comparing it to the old value, so it raises even when the
        /// value is unchanged.
        /// </summary>
        public string Title
        {
            get => title;
            set
            {
                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string Date
        {
            get => date;
            set
            {
                date = value;
                RaisePropertyChanged(() => Date);
            }
        }

        public string Interval
        {
            get => interval;
            set
            {
                interval = value;
                RaisePropertyChanged(() => Interval);
            }
        }

        public string Status
        {
            get => status;
            set
            {
                status = value;
                RaisePropertyChanged(() => Status);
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

        public string Site
        {
            get => site;
            set
            {
                site = value;
                RaisePropertyChanged(() => Site);
            }
        }

        public string Meter
        {
            get => meter;
            set
            {
                meter = value;
                RaisePropertyChanged(() => Meter);
            }
        }

        public string Labour
        {
            get => labour;
            set
            {
                labour = value;
                RaisePropertyChanged(() => Labour);
            }
        }

        public string Mechanic
        {
            get => mechanic;
            set
            {
                mechanic = value;
                RaisePropertyChanged(() => Mechanic);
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

        public string Parts
        {
            get => parts;
            set
            {
                parts = value;
                RaisePropertyChanged(() => Parts);
            }
        }

        public string TestCode
        {
            get => testCode;
            set
            {
                testCode = value;
                RaisePropertyChanged(() => TestCode);
            }
        }

        /// <summary>
        /// True only when the deserialized item has a non-blank STCode.
        /// </summary>
        public bool IntervalVisible
        {
            get => intervalVisible;
            set
            {
                intervalVisible = value;
                RaisePropertyChanged(() => IntervalVisible);
            }
        }

        public bool ServiceTypeVisible
        {
            get => serviceTypeVisible;
            set
            {
                serviceTypeVisible = value;
                RaisePropertyChanged(() => ServiceTypeVisible);
            }
        }

        public string ServiceType
        {
            get => serviceType;
            set
            {
                serviceType = value;
                RaisePropertyChanged(() => ServiceType);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing, because all state is built in the constructor.
        /// </summary>
        public void Initialise()
        {
        }
    }
}

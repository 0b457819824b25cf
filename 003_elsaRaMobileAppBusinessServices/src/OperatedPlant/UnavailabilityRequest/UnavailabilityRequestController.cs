/*
 * Runs the unavailability request form. The bound dates, times, reason and text are restored from
 * a SerializedController row when the screen opens and written back when it stops. NewRequest
 * marks a form as untouched since initialisation or reset, and any raised property change clears
 * it. ValidateRequestParameters checks the range, and SaveUnavailabilityRequest builds a
 * transaction from the current values and hands it to session.SaveTransaction.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.UnavailabilityRequest
{
    public class UnavailabilityRequestController : UnavailabilityRequestControllerBindings, IMVVMController
    {
        private readonly IAppServices session;

        /// <summary>
        /// True only if it was last set by Initialise or ResetControllerPropertyValues and no
        /// change notification has been raised since.
        /// </summary>
        public bool NewRequest { get; set; }

        public UnavailabilityRequestController(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public void Initialise()
        {
            // RetrieveState assigns bound properties, which clears NewRequest, so it must be set
            // true afterwards.
            RetrieveState();
            NewRequest = true;
        }

        public void OnActivityStop()
        {
            SaveSate();
        }

        #region State

        /// <summary>
        /// Writes all seven bound values as JSON under this controller's name through FlushSingle.
        /// </summary>
        private void SaveSate()
        {
            var state = new State
            {
                StartDate = this.StartDate,
                EndDate = this.EndDate,
                StartTime = this.StartTime,
                EndTime = this.EndTime,
                UnavailabilityReasonIndex = this.UnavailabilityReasonIndex,
                Notes = this.Notes,
                Description = this.Description
            };

            var serializedPageState = new SerializedController()
            {
                Tag = nameof(UnavailabilityRequestController),
                Data = Newtonsoft.Json.JsonConvert.SerializeObject(state)
            };

            session.DBApp.FlushSingle(serializedPageState);
        }

        private void RetrieveState()
        {
            // FirstOrDefault takes the first matching row if several exist.
            var storedState = session.DBApp.GetTable<SerializedController>().FirstOrDefault(a => a.Tag == nameof(UnavailabilityRequestController));

            // A saved state exists - parse it and load data into variables
            if (storedState != null)
            {
                var loadedState = Newtonsoft.Json.JsonConvert.DeserializeObject<State>(storedState.Data);

                // If Data deserialises to null, the properties keep their current values and no
                // defaults are applied.
                if (loadedState != null)
                {
                    StartDate = loadedState.StartDate;
                    EndDate = loadedState.EndDate;
                    StartTime = loadedState.StartTime;
                    EndTime = loadedState.EndTime;
                    UnavailabilityReasonIndex = loadedState.UnavailabilityReasonIndex;
                    Notes = loadedState.Notes;
                    Description = loadedState.Description;
                }
            }
            // No saved state exists for the controller - set the bound properties to defaults
            else
            {
                // Both times become midnight of today, so the default same-day range passes
                // validation.
                StartDate = DateTime.Now;
                EndDate = DateTime.Now;
                StartTime = StartDate.Date;
                EndTime = EndDate.Date;
                UnavailabilityReasonIndex = 0;
                Notes = string.Empty;
                Description = string.Empty;
            }
        }

        #endregion State

        /// <summary>
        /// Converts both times to hour-minute strings and sends the reason index as Type; it does
        /// not call ValidateRequestParameters itself.
        /// </summary>
        public void SaveUnavailabilityRequest()
        {
            var requestParameters = new CreateUnavailabilityRequestParameters
            {
                ItemNo = session.Userlicence.StockItemNumber,
                StartDate = this.StartDate,
                StartTime = this.StartTime.ToHourMinutesTimeString(),
                EndDate = this.EndDate,
                EndTime = this.EndTime.ToHourMinutesTimeString(),
                Type = this.UnavailabilityReasonIndex,
                Text = this.Notes,
                Description = this.Description
            };

            var transaction = new Transaction(TransactionType.CreateUnavailabilityTimeRequestByStockNoNew);

            transaction.Parameters.Add(ParameterType.CreateUnavailabilityRequestByStockNo, Newtonsoft.Json.JsonConvert.SerializeObject(requestParameters));

            session.SaveTransaction(transaction);
        }

        /// <summary>
        /// Dates are compared by day only, and times are compared as full DateTime values only when
        /// both days match. For example, start 10:00 and end 09:30 on the same day gives TimeError,
        /// while an end day before the start day gives NewDateError whatever the times.
        /// </summary>
        public UnavailabilityRequestResult ValidateRequestParameters()
        {
            if (EndDate.Date < StartDate.Date)
            {
                return UnavailabilityRequestResult.NewDateError;
            }
            if (EndDate.Date == StartDate.Date && EndTime < StartTime)
            {
                return UnavailabilityRequestResult.TimeError;
            }
            return UnavailabilityRequestResult.Ok;
        }

        /// <summary>
        /// Unlike the no-state defaults, the end time becomes 23:59 today. NewRequest is set last
        /// because the assignments above clear it.
        /// </summary>
        public void ResetControllerPropertyValues()
        {
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            StartTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            EndTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 0);
            Notes = string.Empty;
            Description = string.Empty;
            UnavailabilityReasonIndex = 0;
            NewRequest = true;
        }

        /// <summary>
        /// Every change notification sent through the expression overload also clears NewRequest,
        /// including those from the base class setters.
        /// </summary>
        public override void RaisePropertyChanged<TProperty>(System.Linq.Expressions.Expression<Func<TProperty>> propertyExpression)
        {
            base.RaisePropertyChanged(propertyExpression);
            NewRequest = false;
        }

        /// <summary>
        /// Shape of the JSON that SaveSate stores and RetrieveState reads.
        /// </summary>
        public class State
        {
            public DateTime StartDate { get; set; }

            public DateTime EndDate { get; set; }

            public DateTime StartTime { get; set; }

            public DateTime EndTime { get; set; }

            public int UnavailabilityReasonIndex { get; set; }

            public string Notes { get; set; }

            public string Description { get; set; }
        }
    }
}

using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.BaseClasses
{
    /// <summary>
    /// A shared base class that contains common functionality for anything relating to an editable booking event
    /// </summary>
    /// <typeparam name="TState">The type of state object - to avoid doing two classes just to handle type misalignment when serializing</typeparam>
    public abstract class EditableBookingControllerBase<TState> : BookingControllerBindingBase<TState>, IMVVMSignatureController where TState : class
    {
        /// <summary>
        /// The action used to pass booking object back through activity result (so it is returned to the list page)
        /// </summary>
        protected readonly Action<string> setActivityResult;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="session">The active session object - no inversion of control used</param>
        /// <param name="setActivityResult">An action to do to return an updated booking back to the list page</param>
        public EditableBookingControllerBase(IAppServices session, Action<string> setActivityResult) : base(session)
        {
            // The list page depends on this callback to receive the updated booking, so a missing
            // action fails here at construction rather than later when the activity finishes.
            this.setActivityResult = setActivityResult ?? throw new ArgumentNullException(nameof(setActivityResult));
        }

        /// <inheritdoc/>
        public void SetSignatureControlVisibility()
        {
            // Exactly one of the capture button and the captured image is shown at a time, and
            // which one depends only on whether a signature is held.
            CustomerSignatureButtonVisible = CustomerSignature == null;
            CustomerSignatureImageVisible = CustomerSignature != null;
        }

        /// <inheritdoc/>
        public void OnActivityFinish()
        {
            //Pass booking back through result to refresh booking on list
            string bookingResult = JsonConvert.SerializeObject(Booking);

            // The booking goes back as JSON text, so the list page must deserialize it into the
            // same booking shape to refresh its entry.
            setActivityResult(bookingResult);
        }

        /// <inheritdoc/>
        public virtual MobileTimesheetPeriod UpdateTimeSheetPeriod(string updatedPeriodString)
        {
            MobileTimesheetPeriod updatedPeriod = JsonConvert.DeserializeObject<MobileTimesheetPeriod>(updatedPeriodString);

            // Only the start and end times are copied onto the matching period. If no period has
            // the same RecId, nothing changes locally but the transaction is still queued.
            MobileTimesheetPeriod timesheetPeriod = TimesheetPeriods.FirstOrDefault(a => a.RecId == updatedPeriod.RecId);

            if (timesheetPeriod != null)
            {
                timesheetPeriod.StartTime = updatedPeriod.StartTime;
                timesheetPeriod.EndTime = updatedPeriod.EndTime;
            }

            // The periods are sorted by start time before the overlap check, so overlap is judged
            // against neighbouring periods in time order.
            TimesheetPeriods.Sort(x => x.StartTime);
            TimespanHelper.HandleOverlapping(TimesheetPeriods);
            // The deserialized period is queued, not the local instance, so the transaction
            // carries exactly what the caller sent.
            session.SaveTransaction(TransactionType.MY_DAYS_UPDATE_TIMESHEET_PERIOD, updatedPeriod);
            // This can return null when no local period matched the RecId.
            return timesheetPeriod;
        }

        /// <inheritdoc/>
        public virtual MobileTimesheetPeriod AddTimeSheetPeriod(string addedPeriodString)
        {
            MobileTimesheetPeriod addedPeriod = JsonConvert.DeserializeObject<MobileTimesheetPeriod>(addedPeriodString);

            // A null deserialization adds nothing, but the overlap pass and the transaction below
            // still run, so a null period is queued.
            if (addedPeriod != null)
            {
                addedPeriod.OperatedPlantBookingRecId = Booking.RecId;
                // The new period is appended without sorting, so it stays at the end of the list
                // until a later update or delete re-sorts it.
                TimesheetPeriods.Add(addedPeriod);
            }

            TimespanHelper.HandleOverlapping(TimesheetPeriods);

            session.SaveTransaction(TransactionType.MY_DAYS_ADD_TIMESHEET_PERIOD, addedPeriod);

            return addedPeriod;
        }

        /// <inheritdoc/>
        public void DeleteTimeSheetPeriod(MobileTimesheetPeriod period)
        {
            // The delete is queued before the period is removed from the list, so the transaction
            // always refers to the period as the caller passed it.
            session.SaveTransaction(TransactionType.MY_DAYS_DELETE_TIMESHEET_PERIOD, period);
            TimesheetPeriods.Remove(period);
            TimesheetPeriods.Sort(x => x.StartTime);
            TimespanHelper.HandleOverlapping(TimesheetPeriods);
        }

        /// <inheritdoc/>
        public bool AgreeBookingTime()
        {
            //Add to applicable statuses formm booking
            Booking.AddStatus(Status.PROPOSED);
            // Agreeing marks the booking as proposed and accepted by the coordinator, and the
            // following line clears its time-captured state.
            Booking.AddStatus(Status.ACCEPTED_COORDINATOR);
            Booking.RemoveStatus(Status.TIME_CAPTURED);

            //Save transaction change booking data
            session.SaveTransaction(TransactionType.MY_DAYS_UPDATE_BOOKING,
                new UpdateBookingParameters
                {
                    OperatedPlantBookingRecId = Booking.RecId,
                    Status = Booking.BookingStatus == Status.NONE ? Status.ACTIVE : Booking.BookingStatus,
                    FullDay = Booking.FullDay,
                    PTS = Booking.PTS
                });

            //Save booking signature
            SaveSignature();

            //Pass updated booking back to controller
            return true;
        }

        /// <inheritdoc/>
        public void SaveSignature()
        {
            // The start and end times both use the current local time, so the signature action is
            // stamped with the moment of agreement.
            SignatureActionHelper.OperatedPlantDetails signatureDetails =
                new SignatureActionHelper.OperatedPlantDetails(
                    CustomerSignature,
                    Booking.RecId,
                    SignatureActionHelper.OperatedPlantDetails.OperatedPlantActionType.MyScheduleTimeSheetSignature,
                    SignatureName,
                    SignatureNotes,
                    DateTime.Now,
                    DateTime.Now,
                    null,
                    false,
                    "",
                    true,
                    "");

            SignatureActionHelper signatureHelper = new SignatureActionHelper(session);
            signatureHelper.SaveSignatureMobileAction(signatureDetails);
        }

        /// <inheritdoc/>
        public SignatureValidation ValidateSignatures()
        {
            // The checks run in a fixed order and only the first failure is reported: signature,
            // then printed name, then overlapping periods.
            if (CustomerSignature == null)
            {
                return SignatureValidation.NoSignature;
            }

            if (string.IsNullOrWhiteSpace(SignatureName))
            {
                return SignatureValidation.NoPrintedName;
            }

            // Overlap is read from Booking.TimePeriods, not TimesheetPeriods, so this check
            // depends on those periods' Overlapping flags having been set.
            if (Booking.TimePeriods.Any(a => a.Overlapping))
            {
                return SignatureValidation.OverlappingTimeSpans;
            }

            return SignatureValidation.Success;
        }

        /// <inheritdoc/>
        public override void Reset()
        {
            SignatureNotes = null;
            SignatureName = null;
            CustomerSignature = null;
            CustomerSignatureImageVisible = false;
            // Both signature controls are hidden here. SetSignatureControlVisibility must run
            // again before the capture button reappears.
            CustomerSignatureButtonVisible = false;
            base.Reset();
        }

        /// <summary>
        /// A method to save the state when activity stops so that it can be resumed if killed
        /// </summary>
        /// <param name="state">The object used to store state information in the serialized object</param>
        protected void SaveState(TState state)
        {
            // After a reset, the saved row for this tag is deleted instead of written, so a
            // restarted activity cannot resume state that was discarded.
            if (activityReset)
            {
                session.DBApp.DeleteByFilter<SerializedController>(a => a.Tag == ControllerTag);
                return;
            }

            string serializedObject = JsonConvert.SerializeObject(state);

            SerializedController serializedController = new SerializedController
            {
                Tag = ControllerTag,
                Data = serializedObject
            };

            // One row per ControllerTag is written, so each save replaces the previous state for
            // this controller.
            session.DBApp.FlushSingle(serializedController);
        }
    }
}

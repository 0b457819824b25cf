/*
 * Drives the time-capture screen for one booking. State saved beforehand by GetStateSaveMethod is
 * restored in Initialise; Start and Stop record a work period between two supplied times;
 * OnActivityStop writes the current state back. Screen actions come in through CtorInputs as
 * callbacks. Status flags on the booking limit the defect display and the outbound travel question
 * to once per booking, while the return travel question is asked on every call.
 */
using System;
using System.Linq.Expressions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.BaseClasses;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.State;
using elsaRa.Mobile.CommonData.Models;
using GalaSoft.MvvmLight;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers
{
    /// <summary>
    /// Bundles the constructor arguments; the three callbacks must be non-null or the constructor
    /// throws ArgumentNullException.
    /// </summary>
    public class CtorInputs
    {
        public IAppServices Session { get; set; }

        public Action<string> SetActivityResult { get; set; }

        public Action AskTravelQuestion { get; set; }

        public Action AskReturnTravelQuestion { get; set; }

        public Action ShowDefects { get; set; }
    }

    public class CaptureTimeController : BookingControllerBindingBase, ITimeController, ITimeSignatureController, IMVVMController, IEditableTimeController
    {
        private readonly Action askTravelQuestion;

        private readonly Action askReturnTravelQuestion;

        private readonly Action showDefects;

        /// <summary>
        /// A fresh capture starts not started and with no active start time; Stopped keeps its
        /// default of false.
        /// </summary>
        public static Action<IAppServices> GetStateSaveMethod(OperatedPlantBookingModel booking, string machineItemNo, string operatedPlantTestDef)
            => GetStateSaveMethod(Newtonsoft.Json.JsonConvert.SerializeObject(new TimeCaptureControllerState
            {
                BookingModel = booking,
                Started = false,
                ActiveTimeSpanStartDate = null,
                MachineItemNo = machineItemNo,
                OperatedPlantTestDef = operatedPlantTestDef
            }), nameof(CaptureTimeController));

        public CaptureTimeController(CtorInputs inputs) : base(inputs.Session, inputs.SetActivityResult)
        {
            askTravelQuestion = inputs.AskTravelQuestion ?? throw new ArgumentNullException(nameof(inputs.AskTravelQuestion));
            askReturnTravelQuestion = inputs.AskReturnTravelQuestion ?? throw new ArgumentNullException(nameof(inputs.AskReturnTravelQuestion));
            showDefects = inputs.ShowDefects ?? throw new ArgumentNullException(nameof(inputs.ShowDefects));
        }

        protected override string ControllerTag => nameof(CaptureTimeController);

        public string MachineItemNo { get; set; }

        public string OperatedPlantTestDef { get; set; }

        public bool Started { get; set; }

        public bool Stopped { get; set; }

        public DateTime? ActiveTimeSpanStartDate { get; set; }

        /// <summary>
        /// Copies the saved booking, running flag, active start time and item fields. The booking's
        /// TimePeriods collection becomes TimesheetPeriods, so both names refer to one collection.
        /// </summary>
        public void Initialise()
        {
            var state = GetSavedState();
            Booking = state.BookingModel;
            TimesheetPeriods = Booking.TimePeriods;
            Started = state.Started;
            ActiveTimeSpanStartDate = state.ActiveTimeSpanStartDate;
            MachineItemNo = state.MachineItemNo;
            OperatedPlantTestDef = state.OperatedPlantTestDef;
        }

        public void Start(DateTime currentDateTime)
        {
            Started = true;
            Stopped = false;

            // The flag is checked and then set around the callback, so defects are shown only on
            // the first Start for a booking; later Starts skip it while the status remains.
            if (!Booking.BookingStatus.HasFlag(Status.ShowDefectsNotShown))
            {
                showDefects();
                Booking.AddStatus(Status.ShowDefectsNotShown);
            }

            SetStartStopControlVisibility();
            // Kept until Stop turns it into a period.
            ActiveTimeSpanStartDate = currentDateTime;
        }

        public void Stop(DateTime currentDateTime)
        {
            Stopped = true;
            Started = false;
            SetStartStopControlVisibility();
            // Adds a Work period from the start kept by Start up to currentDateTime.
            // HandleOverlapping then adjusts the booking's periods, and only after that is the
            // start time cleared.
            TimespanHelper.AddTimeSpan(currentDateTime, CommonData.Enums.TimespanType.Work, Booking, ActiveTimeSpanStartDate, session);
            TimespanHelper.HandleOverlapping(Booking.TimePeriods);
            ActiveTimeSpanStartDate = null;
        }

        public void SetStartStopControlVisibility()
        {
            if (Started)
            {
                StartVisible = false;
                StopVisible = true;
            }
            else
            {
                StartVisible = true;
                StopVisible = false;
            }
        }

        /// <summary>
        /// Snapshots all capture fields, including Stopped, and passes them to SaveState.
        /// </summary>
        public void OnActivityStop()
        {
            var state = new TimeCaptureControllerState
            {
                BookingModel = Booking,
                Started = Started,
                ActiveTimeSpanStartDate = ActiveTimeSpanStartDate,
                Stopped = Stopped,
                MachineItemNo = MachineItemNo,
                OperatedPlantTestDef = OperatedPlantTestDef
            };

            SaveState(state);
        }

        /// <summary>
        /// Marks time capture done and clears the return-travel check flag in one step.
        /// </summary>
        public void CompleteBookingTimeCapture()
        {
            Booking.AddStatus(Status.TimeCaptured);
            Booking.RemoveStatus(Status.RequiresReturnTravelChecked);
        }

        /// <summary>
        /// No status check here, unlike AskTravelQuestion, so the callback runs on every call.
        /// </summary>
        public void AskReturnTravelQuestion()
        {
            askReturnTravelQuestion();
        }

        public void AskTravelQuestion()
        {
            if (!Booking.BookingStatus.HasFlag(Status.TravelQuestionAsked))
            {
                askTravelQuestion();
                Booking.AddStatus(Status.TravelQuestionAsked);
            }
        }
    }
}

/*
 * Restores a booking for time editing from the state row tagged EditTimeController and writes the
 * booking back under the same tag when the screen stops. Unlike the capture controller, its state
 * holds only the booking, so no running-timer data is kept.
 */
using System;
using System.Linq.Expressions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.BaseClasses;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.State;
using elsaRa.Mobile.CommonData.Models;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers
{
    public class EditTimeController : EditableBookingControllerBase<TimeControllerState>, IEditableTimeController, ITimeController, ITimeSignatureController, IMVVMController
    {
        /// <summary>
        /// Seeds the row that Initialise later requires; without it GetSavedState throws.
        /// </summary>
        public static Action<IAppServices> GetStateSaveMethod(OperatedPlantBookingModel booking)
            => GetStateSaveMethod(Newtonsoft.Json.JsonConvert.SerializeObject(new TimeControllerState { BookingModel = booking }), nameof(EditTimeController));

        public EditTimeController(IAppServices session, Action<string> setActivityResult) : base(session, setActivityResult)
        {
        }

        protected override string ControllerTag => nameof(EditTimeController);

        public void Initialise()
        {
            var state = GetSavedState();
            Booking = state.BookingModel;
            TimesheetPeriods = Booking.TimePeriods;
        }

        /// <summary>
        /// Saves on every stop; there is no reset check as in AgreedTimeController.
        /// </summary>
        public void OnActivityStop()
        {
            var state = new TimeControllerState
            {
                BookingModel = Booking
            };

            SaveState(state);
        }
    }
}

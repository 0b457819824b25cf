/*
 * Restores a booking for the agreed-time screen from the state row tagged with this controller's
 * name. When the screen stops after Reset, it deletes that row. The row is written beforehand
 * through the static GetStateSaveMethod, so that action must have run before Initialise, or
 * GetSavedState throws.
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
    public class AgreedTimeController : BookingControllerBase<TimeControllerState>, IMVVMController, ITimeController
    {
        /// <summary>
        /// Returns an action that stores a TimeControllerState holding only the booking under this
        /// controller's tag; Initialise reads it back.
        /// </summary>
        public static Action<IAppServices> GetStateSaveMethod(OperatedPlantBookingModel booking)
            => GetStateSaveMethod(Newtonsoft.Json.JsonConvert.SerializeObject(new TimeControllerState { BookingModel = booking }), nameof(AgreedTimeController));

        public AgreedTimeController(IAppServices session) : base(session)
        {
        }

        protected override string ControllerTag => nameof(AgreedTimeController);

        public void Initialise()
        {
            var state = GetSavedState();
            Booking = state.BookingModel;
            TimesheetPeriods = Booking.TimePeriods;
        }

        public void OnActivityStop()
        {
            // Without a prior Reset nothing is written or deleted here, so the stored row stays as
            // it was last written.
            if (activityReset)
            {
                // Delete the saved state
                Expression<Func<SerializedController, bool>> predicate = a => a.Tag == nameof(AgreedTimeController);
                session.DBApp.DeleteByFilter(predicate);
            }
        }
    }
}

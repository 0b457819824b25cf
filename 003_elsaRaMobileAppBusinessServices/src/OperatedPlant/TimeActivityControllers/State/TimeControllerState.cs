/*
 * Serialised state holding only the booking, used by the agreed and edit time controllers.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.State
{
    public class TimeControllerState
    {
        public OperatedPlantBookingModel BookingModel { get; set; }
    }
}

/*
 * Declares AgreeBookingTime, which returns a bool for the agreement outcome.
 */
namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;

public interface ITimeSignatureController
{
    bool AgreeBookingTime();
}

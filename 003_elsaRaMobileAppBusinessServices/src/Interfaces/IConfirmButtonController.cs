/*
 * Declares a single ConfirmToggle operation that takes an integer list position.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IConfirmButtonController
{
    void ConfirmToggle(int position);
}

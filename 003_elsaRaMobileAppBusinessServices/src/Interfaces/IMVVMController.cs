/*
 * Declares one parameterless Initialise operation with no return value.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IMVVMController
{
    void Initialise();
}

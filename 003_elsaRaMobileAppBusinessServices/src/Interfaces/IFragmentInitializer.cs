/*
 * Declares the initialization of an IInitializableFragment bound to the same controller type.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IFragmentInitializer<TController>
{
    void InitializeFragment(IInitializableFragment<TController> fragment);
}

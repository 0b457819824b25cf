/*
 * Declares Init, which gives the fragment its controller of type TController.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IInitializableFragment<TController>
{
    void Init(TController controller);
}

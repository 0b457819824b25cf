/*
 * Declares a single parameterless DoPostBack operation with no return value.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IControllerPostBack
{
    void DoPostBack();
}

/*
 * Contract for state objects that keep two read-write integer selection indexes; TestFormState
 * implements it.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces
{
    public interface ISignatureControllerState
    {
        int SelectedNextColourIndex { get; set; }
        int SelectedServiceIndex { get; set; }
    }
}

/*
 * Declares ToggleResult by integer position, which IMultiImageLineController inherits.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IToggleResultController
{
    void ToggleResult(int position);
}

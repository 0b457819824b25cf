/*
 * Supplies display texts for the container change screen.
 */
namespace elsaRa.Mobile.AppBusinessServices.Allocations.Container
{
    public interface IChangeContainerTextManager
    {
        string GetItemNotFound();
        string GetSelectAUniqueItem();
        string GetNone();
    }
}

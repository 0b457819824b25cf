/*
 * Supplies the texts for hire packing prompts about extra items and group breaks.
 */
namespace elsaRa.Mobile.AppBusinessServices.Allocations.Packages
{
    public interface IHirePackingTextManager
    {
        string GetExtraItems();
        string GetAddItemsQuestion();
        string GetBreakGroupQuestion();
    }
}

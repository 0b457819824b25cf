/*
 * Returns localized prompt and label text for hire packing, reading each value directly from the
 * Strings resources with no state.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Packages;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Allocation
{
    public class HirePackingTextManager : IHirePackingTextManager
    {
        public string GetExtraItems()
        {
            return Strings.ExtraItems;
        }

        public string GetAddItemsQuestion()
        {
            return Strings.AddItemsQuestion;
        }

        public string GetBreakGroupQuestion()
        {
            return Strings.BreakGroupQuestion;
        }
    }
}

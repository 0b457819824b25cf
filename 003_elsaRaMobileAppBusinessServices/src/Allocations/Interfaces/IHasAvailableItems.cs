using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    /// <summary>
    /// Holds the item numbers available on the order.
    /// </summary>
    public interface IHasAvailableItems
    {
        // which items are available on the SO (different ones from stock item, which may include accessories and composed items)
        List<string> AvailableItems { get; set; }
    }
}

namespace elsaRa.Mobile.Core.Stock.StockTake
{
    using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeInterfaces;
    using elsaRa.Mobile.Common.Resources;

    /// <summary>
    /// Text manager for the stock take process.
    /// </summary>
    public class StockTakeTextManager : IStockTakeTextManager
    {
        /// <summary>
        /// The text used for the item left caption.
        /// </summary>
        /// <returns>The item left caption.</returns>
        string IStockTakeTextManager.ItemsLeft()
        {
            // Implemented explicitly, so it can only be called through IStockTakeTextManager.
            return Strings.ItemsLeft;
        }
    }
}

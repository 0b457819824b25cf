/*
 * Wraps a list of stock-take lines for transfer.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData
{
    public class StockTakeParameters
    {
        #region Public Properties

        public List<StockTakeParameter> parameters { get; set; }

        #endregion
    }
}

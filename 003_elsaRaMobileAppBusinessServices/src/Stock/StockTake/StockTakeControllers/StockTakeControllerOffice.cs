/*
 * Office variant of the stock-take controller. It looks items up by barcode or item number and
 * numbers the depots it adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeInterfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeState;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeControllers
{
    public class StockTakeControllerOffice : StockTakeControllerBase
    {
        public StockTakeControllerOffice(IAppServices session, IStockTakeHelper stockTakeHelper, IStockTakeTextManager textManager) : base(session, stockTakeHelper, textManager)
        {
        }

        public override StockTakeFormStateItem GetItemFromBarcodeOrNumber(string barcode)
        {
            StockTakeFormStateItem result = null;

            if (!string.IsNullOrWhiteSpace(barcode))
            {
                // A barcode match wins. The text is compared with item numbers only if no item has
                // this barcode, ignoring case under the current culture. Blank input returns null.
                result = State.Items.FirstOrDefault(x => string.Equals(x.Barcode, barcode, StringComparison.CurrentCultureIgnoreCase)) ??
                         State.Items.FirstOrDefault(x => x.ItemNo.Equals(barcode, StringComparison.CurrentCultureIgnoreCase));
            }

            return result;
        }

        protected override void FindDepots(List<Depot> depots, Dictionary<int, string> result, int count)
        {
            foreach (Depot depot in depots)
            {
                 // The counter is a copy, so the caller's count is unchanged. Starting at 5 with
                 // three depots passes 5, 6 and 7.
                 AddDepotsToList(result,count, depot);

                count++;
            }
        }
    }    
}

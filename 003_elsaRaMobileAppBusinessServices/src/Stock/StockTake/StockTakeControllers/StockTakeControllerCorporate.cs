/*
 * Adapts the stock-take controller to corporate sessions: depots are limited to codes listed in
 * the DepotAccess table, and a scanned or typed value is resolved to a loaded item. Lookup first
 * uses composed item numbers from StockCompositionHelper, then matches the item's own barcode or
 * number, and last resolves the value through the local Barcode table.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeInterfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeState;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.CommonData.Models;
using System.Linq;
using System.Collections.Generic;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeControllers
{
    public class StockTakeControllerCorporate : StockTakeControllerBase
    {
        public StockTakeControllerCorporate(IAppServices session, IStockTakeHelper stockTakeHelper, IStockTakeTextManager textManager) : base(session, stockTakeHelper, textManager)
        {
        }

        /// <summary>
        /// Empty or whitespace input returns null. Only the first composed item number is used, and
        /// no other lookup runs once composed numbers exist. Matches against loaded items ignore
        /// case, but the Barcode table lookup needs an exact BarcodeNo. Returns null when nothing
        /// matches.
        /// </summary>
        public override StockTakeFormStateItem GetItemFromBarcodeOrNumber(string barcode)
        {
            StockTakeFormStateItem result = null;
            if (!string.IsNullOrWhiteSpace(barcode))
            {
                var composedItemsList = StockCompositionHelper.GetListOfComposedItemNumbers(barcode, session);

                if (composedItemsList.Any())
                {
                    result = State.Items.FirstOrDefault(x => x.ItemNo.Equals(composedItemsList[0], StringComparison.CurrentCultureIgnoreCase));
                }
                else
                {
                    result = State.Items.FirstOrDefault(x => string.Equals(x.Barcode, barcode, StringComparison.CurrentCultureIgnoreCase)) ??
                    State.Items.FirstOrDefault(x => x.ItemNo.Equals(barcode, StringComparison.CurrentCultureIgnoreCase));

                    if (result == null)
                    {
                        var barcodeRecord = session.DBData.GetTable<Barcode>().Where(B => B.BarcodeNo == barcode).FirstOrDefault();
                        if (barcodeRecord != null)
                        {
                            result = State.Items.FirstOrDefault(x => x.ItemNo.Equals(barcodeRecord.ItemNo, StringComparison.CurrentCultureIgnoreCase));
                        }

                        
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// count only advances for depots that are added, so keys stay contiguous: with access to
        /// the first and third depots, they get keys 0 and 1, matching their depotCodes positions.
        /// </summary>
        protected override void FindDepots(List<Depot> depots, Dictionary<int, string> result, int count)
        {
            var depotAccess = session.DBData.LoadAll<DepotAccess>();

            foreach (var depot in depots)
            {
                if (depotAccess.Exists(x => x.DepotCode == depot.Code))
                {
                    AddDepotsToList(result, count, depot);
                    count++;
                }
            }
        }
    }
}

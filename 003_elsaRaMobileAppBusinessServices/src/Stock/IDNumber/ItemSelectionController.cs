/*
 * Attaches a scanned barcode to a stock item. The barcode is fixed when the controller is built.
 * The search overrides look items up by number, either through a StockSearch transaction or,
 * offline, in the local StockItemCorporate table. UpdateStock then sends the barcode with the
 * chosen item number. Each web result replaces any stored row with the same item number before it
 * is added to the result list, and the selected item is passed on as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Stock.IDNumber
{
    public class ItemSelectionController : MVVMSearchControllerBase<NFCBarcodeItemSearchResult, NFCBarcodeItemSearchResult>, IMVVMController
    {
        private string barcode;

        #region Transactional Search

        public override TransactionType SearchTransactionType => TransactionType.StockSearch;

        #endregion

        public ItemSelectionController(IAppServices session, Action<string> openDetailsActivity, string barcode) : base(session, openDetailsActivity)
        {
            // Only null is rejected here; an empty or blank barcode is accepted and later sent as
            // it is by UpdateStock.
            Barcode = barcode ?? throw new NullReferenceException(nameof(barcode));
        }

        #region Data Properties

        public string Barcode
        {
            get => barcode;
            set
            {
                barcode = value;
                RaisePropertyChanged(()=> Barcode);
            }
        }

        protected override string GetSerializedParameters()
        {
            // The advanced search configuration is serialised to a string of its own and then set
            // as a string field, so the outer JSON carries it as nested JSON text rather than as
            // an object.
            string advSearchConfigRequestString = JsonConvert.SerializeObject(session.MobileSystemOptions.GetSearchConfig());

            var searchParameters = new NFCBarcodeItemSearchParameters
                                   {
                                       LangId = session.Userlicence.LanguageId,
                                       ItemNumber = SearchText,
                                       SerializedAdvancedSearchConfig = advSearchConfigRequestString,
                                       Depot = session.Depot
                                   };

            return JsonConvert.SerializeObject(searchParameters);
        }

        protected override void SaveResult(NFCBarcodeItemSearchResult webResult, List<NFCBarcodeItemSearchResult> searchResults)
        {
            // Deleting by item number first means that a repeated search for the same item
            // replaces its stored row instead of adding a second one.
            session.DBData.DeleteByFilter<NFCBarcodeItemSearchResult>(a => a.ItemNumber == webResult.ItemNumber);

            session.DBData.Save(webResult);

            searchResults.Add(webResult);
        }

        public NFCBarcodeItemSearchResult DeserializeResult(string result)
        {
            NFCBarcodeItemSearchResult webResult = JsonConvert.DeserializeObject<NFCBarcodeItemSearchResult>(result);

            // A result without an item number is rejected. A body of JSON null gives a null
            // object, so the property access itself throws in that case.
            if (webResult.ItemNumber == null)
            {
                throw new NullReferenceException(nameof(webResult.ItemNumber));
            }

            return webResult;

        }

        protected override string GetDetailsData(NFCBarcodeItemSearchResult selectedItem)
        {
            return JsonConvert.SerializeObject(selectedItem);
        }

        protected override IEnumerable<NFCBarcodeItemSearchResult> GetItemsFromInternalDb(string searchText)
        {
            // Matches a substring of the item number only, not the barcode. For example, searching
            // 12 finds A120 and 312B, and an empty search text matches every row.
            List<NFCBarcodeItemSearchResult> items = (from stock in session.DBData.GetTable<StockItemCorporate>().Where(stock => (stock.ItemNo.Contains(searchText))).AsEnumerable()
                                                 select new NFCBarcodeItemSearchResult { ItemNumber = stock.ItemNo, ItemDesc = stock.Description, Barcode = stock.Barcode }).ToList();
            
            return items;
        }

        public bool UpdateStock(string itemNo)
        {
            UpdateBarcodeParameters TransactionParameters = new UpdateBarcodeParameters
                                                            {
                                                                Barcode = Barcode,
                                                                ItemNumber = itemNo
                                                            };

            // Online, the method returns the server's success flag, and a null reply counts as
            // failure. Offline, the update is queued with SaveTransaction and reported as success
            // straight away.
            if (session.Online)
            {
                JSONResult transactionResult = session.ExecuteTransaction(TransactionType.UpdateBarcode, TransactionParameters);
                return transactionResult != null && transactionResult.Success;
            }
            
            session.SaveTransaction(TransactionType.UpdateBarcode, TransactionParameters);
            return true;
        }
        

        #endregion
    }
}

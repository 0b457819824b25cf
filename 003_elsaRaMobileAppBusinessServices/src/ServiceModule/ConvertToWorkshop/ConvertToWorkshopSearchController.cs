/*
 * Searches stock item service records for conversion to workshop jobs, online through the
 * GetStockItemService transaction and offline from the local database. Each web record replaces
 * any stored copy before it is shown. Selecting a row hands its InspRecId onward, the key
 * ConvertToWorkshopController uses to load the record.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.ConvertToWorkshop
{
    public class ConvertToWorkshopSearchController : MVVMSearchControllerBase<StockItemServiceRecord, StockItemServiceRecord>, IMVVMController
    {
        private readonly IServiceHelper serviceHelper;

        public ConvertToWorkshopSearchController(IAppServices session, Action<string> openDetailsActivity, IServiceHelper serviceHelper) : base(session, openDetailsActivity)
        {
            this.serviceHelper = serviceHelper ?? throw new ArgumentNullException(nameof(serviceHelper));
        }

        public override TransactionType SearchTransactionType => TransactionType.GetStockItemService;

        protected override IEnumerable<StockItemServiceRecord> GetItemsFromInternalDb(string searchText)
        {
            // The offline lookup filters by search text and the current depot, with an empty third
            // argument.
            return serviceHelper.LoadItemServiceRecords(searchText, session.Depot, string.Empty);
        }

        protected override void SaveResult(StockItemServiceRecord webResult, List<StockItemServiceRecord> searchResults)
        {
            // Deletes stored records with the same item number, depot and InspRecId before saving,
            // so repeated searches do not pile up local duplicates.
            session.DBData.DeleteCollection<StockItemServiceRecord>(serviceHelper.LoadItemServiceRecords(webResult.ItemNo, webResult.Depot, webResult.InspRecId));
            session.DBData.Save(webResult);
            searchResults.Add(webResult);
        }

        protected override string GetDetailsData(StockItemServiceRecord selectedItem)
        {
            return selectedItem.InspRecId;
        }

        protected override string GetSerializedParameters()
        {
            // SearchText is already non-null here, because SearchOnline replaces null with empty
            // text first.
            return JsonConvert.SerializeObject(new GetStockItemServiceParameters
            {
                ItemNumber = SearchText,
                Depot = session.Depot,
                IsItemBarcode = false,
                LanguageId = session.Userlicence.LanguageId,
                RecID = string.Empty,
                UseLike = true
            });
        }
    }
}

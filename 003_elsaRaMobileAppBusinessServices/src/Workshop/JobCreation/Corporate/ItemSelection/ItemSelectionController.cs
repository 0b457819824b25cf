/*
 * Backs the screen where a workshop job picks its stock item. It searches stock items with filters
 * taken from the job and fills the bound Results list with the matches. The chosen item goes back
 * to the caller as JSON, with a flag that is false for a real selection and true for the
 * direct-allocation placeholder. The account number and job type fixed at construction shape every
 * search, and SearchText comes from the binding base.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection
{
    public class ItemSelectionController : ItemSelectionControllerBindingBase, Search.IMVVMSearchController<SearchResult>, Interfaces.IMVVMController
    {
        private readonly IAppServices session;
        private readonly Action<string, bool> returnSelectedItem;
        private readonly IStockItemSearchTextManager textManager;
        public string accountNumber;
        public WorksOrder.TypeEnum jobType;
        public bool hasDirectAllocationItemPresent;

        /// <summary>
        /// Only the callback and text manager are null-checked; session is stored as given and used
        /// at search and selection time.
        /// </summary>
        public ItemSelectionController(IAppServices session, Action<string, bool> returnSelectedItem, IStockItemSearchTextManager textManager, string accountNumber, WorksOrder.TypeEnum jobType, bool hasDirectAllocationItem)
        {
            this.session = session;
            this.returnSelectedItem = returnSelectedItem ?? throw new ArgumentNullException(nameof(returnSelectedItem));
            this.textManager = textManager ?? throw new ArgumentNullException(nameof(textManager));
            this.accountNumber = accountNumber;
            this.jobType = jobType;
            hasDirectAllocationItemPresent = hasDirectAllocationItem;
        }

        public IEnumerable<SearchResult> ExecuteSearch()
        {
            // A fresh search controller is built for each call, so no filter or result carries
            // over between searches.
            var searchController = new StockItemSearchController(session, textManager);

            // Determine if search results are filtered by customer.
            if (!string.IsNullOrWhiteSpace(accountNumber) && jobType == WorksOrder.TypeEnum.Service)
            {
                // Customer filtering applies only to Service jobs; for other types the account
                // number is ignored.
                searchController.Customer = accountNumber;
            }

            // Determine if search results are of a certain type.
            if (jobType == WorksOrder.TypeEnum.Service)
            {
                searchController.Type = StockItemType.ServiceJob;
            }

            if (jobType == WorksOrder.TypeEnum.LHC || jobType == WorksOrder.TypeEnum.ESS)
            {
                // Job types other than Service, LHC and ESS leave the type filter at the search
                // controller's default.
                searchController.Type = StockItemType.EngineerSub;
            }

            // Set search filter.
            searchController.SearchFilter = 1;
            searchController.Search(SearchText);

            return searchController.Results;
        }

        public void UpdateResultsList(IEnumerable<SearchResult> newItems)
        {
            // The same collection is emptied and refilled rather than replaced, because the
            // Results setter raises no change event and bound views follow only the collection's
            // own notifications.
            Results.Clear();
            foreach (var item in newItems)
            {
                Results.Add(item);
            }
        }

        /// <summary>
        /// The position indexes Results as last filled, and an out-of-range position throws. The
        /// hit's Value is looked up through a product-specific helper, and when no item comes back
        /// the caller is not called.
        /// </summary>
        public void SelectItem(int position)
        {
            // get selected Item
            SearchResult selectedResult = Results[position];
            // convert the Result to a Item object.
            StockItem stockItem = ItemHelper.GetProductSpecificInstance(session).GetItem(selectedResult.Value);
            if (stockItem != null)
            {
                // serialise the object using JSON
                var json = JsonConvert.SerializeObject(stockItem);

                // callback the methods with the serialised object string
                returnSelectedItem(json, false);
            }
        }

        public void ReturnDirectAllocationItem()
        {
            // Builds a placeholder with no item number and a dummy RecId, labelled with the
            // direct-allocations text in both description and serial. Its empty supplier recall
            // list makes the JSON carry a list rather than null.
            StockItemCorporate stockItemDA = new StockItemCorporate
            {
                ItemNo = string.Empty,
                RecId = Support.GetDummyRecId(MobileOptions.ElsaRaProductVersionEnum.Corporate),
                Unique = true,
                Description = textManager.DirectAllocations(),
                SerialNo = textManager.DirectAllocations(),
                GrpCode = string.Empty,
                SupplierRecalls = new List<SupplierRecallDTO>()
            };
            // serialise the object using JSON
            var json = JsonConvert.SerializeObject(stockItemDA);

            // callback the methods with the serialised object string
            returnSelectedItem(json, true);
        }

        public void Initialise()
        {
        }
    }
}

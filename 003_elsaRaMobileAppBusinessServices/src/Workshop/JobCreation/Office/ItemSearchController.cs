/*
 * Searches the company's own equipment, meaning any stock whose type is not customer-owned, for
 * workshop job creation. It also resolves the current user's human resource record. Search
 * branches on session.Online: the online path sends a transaction built by the virtual
 * BuildParameters, and the offline path queries the local tables. SearchComplete is raised in
 * either case. LoadHumanResource fills session.Userlicence.HumanResourceDetails at most once per
 * session. It returns early when a record is already there and raises MissingHumanResourceDetected
 * when no record can be found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office
{
    public class ItemSearchController : AppServicesSearchControllerBase<WorkshopJobCreationStockItemSearchResult>, IItemSearch
    {
        public ItemSearchController(IAppServices session) : base(session)
        {

        }

        public bool CustomerLoaded { get; set; }

        /// <summary>
        /// Raised when the online transaction fails, or when it succeeds or the local table is
        /// queried but no matching record comes back.
        /// </summary>
        public event EventHandler MissingHumanResourceDetected;

        /// <summary>
        /// Each branch returns immediately if HumanResourceDetails is already set, so repeated
        /// calls do not query again.
        /// </summary>
        public void LoadHumanResource()
        {
            if (session.Online)
            {
                LoadHumanResourceOnLine();
                return;
            }

            LoadHumanResourceOffLine();
        }

        /// <summary>
        /// Search is virtual, so a subclass override (such as the customer search) replaces this
        /// whole flow, including when it is called from SearchForItem.
        /// </summary>
        public override void Search(string searchText)
        {
            Results.Clear();

            if (session.Online)
            {
                SearchOnline(searchText);
            }
            else
            {
                OwnEquipmentSearchOffline(searchText);
            }

            RaiseSearchComplete();
        }

        private void LoadHumanResourceOnLine()
        {
            if (session.Userlicence.HumanResourceDetails != null)
            {
                return;
            }

            // Looks the record up by the licensed username. The reply carries a JSON list of
            // records.
            var result = session.ExecuteTransaction<string>(CommonData.Enums.TransactionType._HumanResourcesByUsername, session.Userlicence.Username);

            if (result.Success)
            {
                var managers = JsonConvert.DeserializeObject<List<HumanResource>>(result.DataString);
                // When several records come back, the first one is used.
                if (managers.Any())
                {
                    session.Userlicence.HumanResourceDetails = managers[0];
                    return;
                }

                // A successful reply with an empty list counts as missing, the same as a failed
                // transaction.
                MissingHumanResourceDetected?.Invoke(this, new EventArgs());
            }
            else
            {
                MissingHumanResourceDetected?.Invoke(this, new EventArgs());
            }
        }

        private void LoadHumanResourceOffLine()
        {
             if (session.Userlicence.HumanResourceDetails != null)
            {
                return;
            }

            // Matches UserName exactly against the licensed username. Only Code and Name from the
            // first row are copied into the new HumanResource.
            var results = session.DBData.GetTable<HumanResourceModel>().Where(a => a.UserName == session.Userlicence.Username).ToList();
            if (results.Any())
            {
                session.Userlicence.HumanResourceDetails = new HumanResource { Code = results[0].Code, Name = results[0].Name };
                return;
            }

            MissingHumanResourceDetected?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Leaves Results untouched when the transaction fails; Search has already cleared it by
        /// then.
        /// </summary>
        protected void SearchOnline(string searchText)
        {
            var parameters = BuildParameters(searchText);

            var result = session.ExecuteTransaction(TransactionType.WorkshopSearchForStockItem, parameters);

            if (result.Success)
            {
                var sr = JsonConvert.DeserializeObject<List<WorkshopJobCreationStockItemSearchResult>>(result.DataString); ;
                // A body that deserializes to null becomes an empty list, so Results is never set
                // to null here.
                Results = sr ?? new List<WorkshopJobCreationStockItemSearchResult>();
            }
        }

        /// <summary>
        /// The default query asks for stock that is not customer-owned and for no specific account.
        /// The customer subclass overrides this.
        /// </summary>
        protected virtual WorkshopSearchForStockItemParameters BuildParameters(string searchText)
        {
            return new WorkshopSearchForStockItemParameters
            {
                SearchText = searchText,
                CustomerOwned = false,
                AccountNumber = null
            };
        }

        /// <summary>
        /// Covers every item type except customer-owned. The result rows carry empty strings, not
        /// nulls, for the customer fields.
        /// </summary>
        private void OwnEquipmentSearchOffline(string searchText)
        {
            var stock = session.DBData.GetTable<CommonData.Models.StockItemOffice>().Where(s => s.Type != CommonData.Enums.StockItemEnums.ItemType.CustomerOwned
                                                                                        && (s.ItemNo.Contains(searchText)
                                                                        || s.Barcode.Contains(searchText)
                                                                        || s.Description.Contains(searchText)
                                                                        || s.Description2.Contains(searchText)
                                                                        || s.Description3.Contains(searchText)
                                                                        || s.GrpCode.Contains(searchText)
                                                                        || s.PGroup.Contains(searchText)
                                                                        || s.SerialNo.Contains(searchText))).ToList();

            // Get Subgroups
            var subGroupCodes = stock.Select(a => a.GrpCode);
            // Left-joined below: an item with no SubGroup row for its GrpCode gets MobileImages 0.
            // Duplicate subgroup codes would repeat the item.
            var SubGroups = session.DBData.GetTable<Models.SubGroup>().Where(a => subGroupCodes.Contains(a.Code)).ToList();

            // Build a list that combines Sub Group Mobile Images with the stock item
            var joinedStock = stock.GroupJoin(SubGroups, a => a.GrpCode, b => b.Code, (a, b) => new { Stock = a, SubGroups = b })
                               .SelectMany(t => t.SubGroups.DefaultIfEmpty(), (t, joinedGroup) => new { Stock = t.Stock, MobileImages = joinedGroup == null ? 0 : joinedGroup.MobileImages });

            // Combine this now so we have all the stockitems we need for display
            var results = joinedStock.Select(s => new WorkshopJobCreationStockItemSearchResult
            {
                ItemNo = s.Stock.ItemNo,
                RecId = s.Stock.RecId,
                Type = s.Stock.Type,
                SerialNo = s.Stock.SerialNo,
                Description = s.Stock.Description,
                Description2 = s.Stock.Description2,
                Description3 = s.Stock.Description3,
                ExternalMemo = s.Stock.Notes,
                Meter = s.Stock.Meter,
                MobileImages = s.MobileImages,
                CustomerCode = string.Empty,
                CustomerName = string.Empty,
                SubGroup = s.Stock.GrpCode
            }).ToList();

            Results = results;
        }

        /// <summary>
        /// Runs a full Search with the item number as the search text. It returns true whether or
        /// not anything is found; results arrive through Results and SearchComplete.
        /// </summary>
        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            Search(itemNo);
            return true;
        }
    }
}

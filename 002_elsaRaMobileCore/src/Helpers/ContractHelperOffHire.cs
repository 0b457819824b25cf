/*
 * Retrieves contracts and their items for off-hire and collection work, and builds the checklists
 * shown when items are collected. Most contract lookups go through the base GetContract with the
 * stored OffHire group filter and search text. GetContractFilters and GetContractForItemOffhire
 * send empty ones instead. The off-hire type decides whether a numeric document number is passed
 * along, with a mode of 1 or 2. GetContractItemsForRefresh sends its own GetContract transaction
 * when online and returns the first result table. Collection checklists come either from the
 * server's mobile collection test definitions, marked against completed checklists for the same
 * document, or from the local TestDefinition table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Newtonsoft.Json;

using elsaRa.Mobile.AppBusinessServices.ContractFilters;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using elsaRa.Mobile.AppBusinessServices.Helpers;

namespace elsaRa.Mobile.Core.Helpers
{
    public class ContractHelperOffHire : ContractHelper, IContractHelperOffHire
    {
        /// <summary>
        /// The same session handed to the base class; used for local data, system options and
        /// running transactions.
        /// </summary>
        private ISession session;

        public ContractHelperOffHire(ISession session, int itemFilterType)
            : base(session, itemFilterType)
        {
            this.session = session;            
        }

        /// <summary>
        /// Returns null for any type other than the three handled. It also returns null for
        /// Collection or CollectionNotInspected when poddocno is not a whole number, and in those
        /// cases no lookup runs at all.
        /// </summary>
        public Contract GetContract(string contNo, OffhireTypeEnum type, string poddocno, bool useparentasfilter = false)
        {
            Contract contract = null;

            var groupFilter = GetGroupFilterOffHire();

            var searchText = GetFilterSearchText(MenuSource.OffHire);

            if (type == OffhireTypeEnum.POD)
            {
                // A POD lookup passes no document number, so it is keyed on contNo alone.
                contract = GetContract(contNo, ContractItemDataFilter.None, groupFilter: groupFilter, includeChildContracts: false, useparentasfilter: useparentasfilter, searchText: searchText);
            }
            else if (type == OffhireTypeEnum.Collection)
            {
                long value;
                // long.TryParse rejects null, empty and non-numeric text such as "12A", which
                // leaves contract null.
                if (long.TryParse(poddocno, out value))
                {
                    // The document number is sent with mode 1 for a collection; the
                    // CollectionNotInspected branch below sends 2 instead.
                    contract = GetContract(contNo, ContractItemDataFilter.None, value, 1, groupFilter: groupFilter, includeChildContracts: false, useparentasfilter: useparentasfilter, searchText: searchText);
                }
            }
            else if (type == OffhireTypeEnum.CollectionNotInspected)
            {
                long value;
                if (long.TryParse(poddocno, out value))
                {
                    contract = GetContract(contNo, ContractItemDataFilter.None, value, 2, groupFilter: groupFilter, includeChildContracts: false, useparentasfilter: useparentasfilter, searchText: searchText);
                }
            }

            return contract;
        }

        /// <summary>
        /// Uses the same branching as GetContract but sends an empty group filter and search text,
        /// so the stored OffHire filter settings play no part in the result.
        /// </summary>
        public Contract GetContractFilters(string contNo, OffhireTypeEnum type, string poddocno, bool useparentasfilter = false)
        {
            Contract contract = null;

            var groupFilter = "";

            var searchText = "";

            if (type == OffhireTypeEnum.POD)
            {
                contract = GetContract(contNo, ContractItemDataFilter.None, groupFilter: groupFilter, includeChildContracts: false, useparentasfilter: useparentasfilter, searchText: searchText);
            }
            else if (type == OffhireTypeEnum.Collection)
            {
                long value;
                if (long.TryParse(poddocno, out value))
                {
                    contract = GetContract(contNo, ContractItemDataFilter.None, value, 1, groupFilter: groupFilter, includeChildContracts: false, useparentasfilter: useparentasfilter, searchText: searchText);
                }
            }
            else if (type == OffhireTypeEnum.CollectionNotInspected)
            {
                long value;
                if (long.TryParse(poddocno, out value))
                {
                    contract = GetContract(contNo, ContractItemDataFilter.None, value, 2, groupFilter: groupFilter, includeChildContracts: false, useparentasfilter: useparentasfilter, searchText: searchText);
                }
            }

            return contract;
        }

        /// <summary>
        /// Decides whether an item can go on an off-hire note. When offHireNotConfirmed is true,
        /// only the remaining QtyOHNC of an OffHiredNotInspected item counts, and QtyOnSite is not
        /// checked. Otherwise any on-site quantity qualifies for an OnHire or OffHiredNotInspected
        /// item. For example, QtyOnSite 2 with status OnHire gives true, while QtyOnSite 0 gives
        /// false whatever the status.
        /// </summary>
        public bool ItemAvailableForOffHire(ContractItem item, bool offHireNotConfirmed)
        {
            var available = false;

            if (offHireNotConfirmed)
            {
                //If item is on an Off Hire 'Not Inspected' note, it is available for offhire if there is
                //any Not Off Hired quantity remaining on the item.
                if (item.Status == ContractItem.StatusEnum.OffHiredNotInspected)
                {
                    if (item.QtyOHNC > 0)
                    {
                        available = true;
                    }
                }
            }
            else if (item.QtyOnSite > 0)
            {
                //If there is any quantity left on site for the item...
                //All statuses are available to be placed on an Off Hire Note...
                if (item.Status == ContractItem.StatusEnum.OnHire)
                {
                    //E.g. allowed to be added to off hire docket
                    available = true;
                }
                else if (item.Status == ContractItem.StatusEnum.OffHiredNotInspected)
                {
                    //Allowed to be added to off hire since we want to Off Hire the item (so go from 'Off Hired Not Inspected' to 'Off Hired') 
                    available = true;
                }
            }

            return available;
        }


        /// <summary>
        /// Loads the parent contract with its child items, limited to the given child contract
        /// numbers joined with spaces; ["C1","C2"] becomes "C1 C2". An empty list gives an empty
        /// filter, and a null list makes string.Join throw.
        /// </summary>
        public Contract GetContractForOffhire(string contNo, List<string> childContracts, bool useparentatoffhire = false)
        {
            var groupFilter = GetGroupFilterOffHire();

            var searchText = GetFilterSearchText(MenuSource.OffHire);

            var contnos = string.Join(" ", childContracts);

            return GetContract(contNo, ContractItemDataFilter.LoadParentWithChildItems, groupFilter: groupFilter, includeChildContracts: true, childContractFilter: contnos, useparentasfilter: useparentatoffhire, searchText: searchText);
        }

        public Contract GetContractForItemOffhire(string contNo)
        {
            // Unlike the other lookups, this one reads no stored group filter or search text; all
            // the remaining string arguments are empty.
            return GetContract(contNo, ContractItemDataFilter.LoadParentWithChildItems, null, null, false, SearchForOrderBy.ContractNumber, string.Empty, string.Empty, false, string.Empty, false, string.Empty, false, true);
        }

        /// <summary>
        /// Based on the SearchBy type (either PodNo or ContNo) Get the latest data from server.
        /// depending on the filters that are currently in place.
        /// </summary>
        public DataTable GetContractItemsForRefresh(string contNo, SearchForOrderBy searchBy, string groupFilter, ContractItemDataFilter filter, bool includeChildContracts, string childContractFilter, bool useparentasfilter = false)
        {
            // A null or empty contract number returns null before any server call.
            if (string.IsNullOrEmpty(contNo))
            {
                return null;
            }

            // When offline there is no local fallback; the method ends with null.
            if (session.Online)
            {
                var tran = new Transaction(TransactionType.GetContract);

                tran.Parameters.Add(ParameterType.ContractNumber, contNo);
                tran.Parameters.Add(ParameterType.DownloadNotes, session.MobileSystemOptions.DownloadNotes);
                // Enum values are sent as their integer codes.
                tran.Parameters.Add(ParameterType.ContractSearchBy, (int)searchBy);
                tran.Parameters.Add(ParameterType.ItemDataFilter, (int)filter);
                tran.Parameters.Add(ParameterType.GroupFilter, groupFilter);
                // The filter mode is the off-hire mode from the system options, separate from the
                // groupFilter argument.
                tran.Parameters.Add(ParameterType.ContractFilterMode, session.MobileSystemOptions.GetFilterByModeOffHire(session));
                tran.Parameters.Add(ParameterType.IncludeChildContracts, includeChildContracts);
                tran.Parameters.Add(ParameterType.ChildContractNumberFilter, childContractFilter);
                tran.Parameters.Add(ParameterType.UseParentAsFilter, useparentasfilter);
                // Search text is always sent empty, so a refresh is not narrowed by the filter
                // search text.
                tran.Parameters.Add(ParameterType.SearchText, string.Empty);

                var oResult = session.ExecuteTransaction(tran);

                // A null result is treated the same as a failed call.
                if (oResult == null)
                {
                    return null;
                }

                // Barcode rows are passed to GetContractItemsBarcodes before the Success check, so
                // they are handled even when the result reports failure.
                if (session.IsCorporate)
                {
                    // The null-conditional yields null when the Barcodes table is absent, and null
                    // > 0 is false, so a missing table is skipped rather than throwing.
                    if (oResult.Data.Tables[TableNames.Barcodes]?.Rows.Count > 0)
                    {
                        GetContractItemsBarcodes(oResult);
                    }
                }

                if (!oResult.Success)
                {
                    return null;
                }

                // Only the first table is returned; any other tables in the result are dropped.
                return oResult.Data.Tables[0];
            }

            return null;
        }
        

        /// <summary>
        /// Normalises the stored OffHire filter so callers get an empty string instead of null.
        /// </summary>
        public string GetGroupFilterOffHire()
        {
            var groupFilter = string.Empty;

            groupFilter = ContractFilterHelper.GetFilterForParameters(session.DBData, MenuSource.OffHire);
                
            return string.IsNullOrEmpty(groupFilter) ? string.Empty : groupFilter;
        }



        /// <summary>
        /// Lists the collection checklists from the server for one item on a document. Mobile
        /// collection test definitions are fetched without a test code, and each one is marked
        /// passed when a completed checklist with the same code exists for podNo and contNo. A
        /// failed definition call gives an empty list, while a failed completed-checklist search
        /// throws.
        /// </summary>
        public List<PODFormStateChecklist> SearchforCollectionChecklistsOnline(long podNo, string contNo, string itemNo, bool isXHire)
        {
            var podFormStateChecklistsOnline = new List<PODFormStateChecklist>();
            
            var tran = new Transaction(TransactionType.GetTestDefinitionsByCode);

            tran.Parameters.Add(ParameterType.TestCode, string.Empty);
            // The user's language id is sent only when multi-language item descriptions are
            // enabled; otherwise it is empty.
            tran.Parameters.Add(ParameterType.LanguageId, (session.SystemOptions.UseMultiLanguageItemDescriptions) ? session.Userlicence.LanguageId : string.Empty);
            tran.Parameters.Add(ParameterType.TestsNotYetExecuted, false);
            tran.Parameters.Add(ParameterType.IncludeMandatoryInspection, false);
            tran.Parameters.Add(ParameterType.UseMobileCollTests, true);

            var result = session.ExecuteTransaction(tran);

            if (result.Success)
            {
                // Fetched once before the loop, so every definition row is matched against the
                // same list.
                var completeChecklists = GetCompleteChecklists(podNo, contNo);

                var table = result.Data.Tables[TableNames.TestDef];

                if (table.Rows.Count > 0)
                {
                    foreach (DataRow dr in table.Rows)
                    {
                        // SingleOrDefault throws if two completed checklists share a code; when
                        // none match, the checklist starts as not passed.
                        var isPassed = completeChecklists.SingleOrDefault(a => a.CODE == Convert.ToString(dr["CODE"]))?.PASSED ?? false;

                        // isPassed is supplied for both boolean arguments of the checklist.
                        podFormStateChecklistsOnline.Add(new PODFormStateChecklist(podNo, contNo, itemNo, Convert.ToString(dr["CODE"]), Convert.ToString(dr["TITLE"]), isPassed, isPassed, ProofOfDel.ProofOfDelType.Collection, isXHire));
                    }
                }
            }

            return podFormStateChecklistsOnline;
        }
        
        /// <summary>
        /// Builds the same checklist shape from the local TestDefinition table. It keeps only
        /// non-mandatory mobile collection tests, takes at most 100 of them, and starts all as not
        /// passed because no completed checklists are looked up.
        /// </summary>
        public List<PODFormStateChecklist> SearchforCollectionChecklistsOffline(long podNo, string contNo, string itemNo, bool isXHire)
        {
            var podFormStateChecklistsOffline = new List<PODFormStateChecklist>();
            
            foreach (var test in session.DBData.GetTable<TestDefinition>().Where(x => x.MandatoryInspection == false && x.MobileColl == true).Take(100))
            {
                var code = test.Code;
                var title = test.Title;

                podFormStateChecklistsOffline.Add(new PODFormStateChecklist(podNo, contNo, itemNo, code, title, false, false, ProofOfDel.ProofOfDelType.Collection, isXHire));
            }

            return podFormStateChecklistsOffline;
        }

        /// <summary>
        /// Every row the search returns is recorded with PASSED = true, so appearing in the result
        /// is what marks a test as passed.
        /// </summary>
        private List<CompleteChecklist> GetCompleteChecklists(long podNo, string contNo)
        {
            // The POD number is sent as text, so 1042 becomes "1042".
            var parameters = new CompleteChecklistSearchParameters() { CONTNO = contNo, PODNO = podNo.ToString() };

            var oResult = session.ExecuteTransaction<CompleteChecklistSearchParameters>(TransactionType.CompleteChecklistSearch, parameters);

            if (!oResult.Success)
            {
                // Throwing here, instead of returning an empty list, stops
                // SearchforCollectionChecklistsOnline rather than letting it show every checklist
                // as not passed.
                throw new Exception("Failed to get Completed Checklists");
            }

            return JsonConvert.DeserializeObject<List<CompleteChecklistSearchResults>>(oResult.DataString).Select(a => new CompleteChecklist() { CODE = a.CODE, CONTNO = a.CONTNO, PODNO = a.PODNO, PASSED = true }).ToList();
        }

        /// <summary>
        /// Runs the same definition query as the online search. It returns true only when the query
        /// succeeds with at least one row, so a failed call reads as no checklists.
        /// </summary>
        public bool ChecklistsExist()
        {
            var tran = new Transaction(TransactionType.GetTestDefinitionsByCode);

            tran.Parameters.Add(ParameterType.TestCode, string.Empty);
            tran.Parameters.Add(ParameterType.LanguageId, (session.SystemOptions.UseMultiLanguageItemDescriptions) ? session.Userlicence.LanguageId : string.Empty);
            tran.Parameters.Add(ParameterType.TestsNotYetExecuted, false);
            tran.Parameters.Add(ParameterType.IncludeMandatoryInspection, false);
            tran.Parameters.Add(ParameterType.UseMobileCollTests, true);

            var result = session.ExecuteTransaction(tran);

            if (result.Success)
            {
                var table = result.Data.Tables[TableNames.TestDef];

                if (table.Rows.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

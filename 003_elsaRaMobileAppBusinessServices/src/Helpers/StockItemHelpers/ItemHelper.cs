/*
 * Looks up a stock item by number or barcode, first through the GetStockItem server transaction
 * when the session is online, then through a predicate over the local database if that gives
 * nothing. GetProductSpecificInstance picks the corporate or office subclass. Each subclass
 * supplies its table, its local lookup, the saving of a server result and the delete by RecId. A
 * server hit is saved locally by the subclass, so later offline lookups can find it. Every
 * criterion has a DontMind or empty value that switches it off, both in the server parameter and
 * in the local filter.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using System.Linq.Expressions;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;

namespace elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers
{
    public abstract class ItemHelper : IItemHelper
    {
        /// <summary>
        /// Shared by every lookup; set once in the constructor and never null after that.
        /// </summary>
        protected IAppServices session;
        /// <summary>
        /// Exposes the subclass's own stock table, corporate or office, typed as the base
        /// StockItem.
        /// </summary>
        public abstract IEnumerable<StockItem> GetProductSpecifcTableQuery();
        /// <summary>
        /// Deserializes a successful server payload, replaces the stored copy and returns it; a
        /// subclass may return null to reject the item.
        /// </summary>
        protected abstract StockItem SaveResultToDatabase(JSONResult tranResult);
        /// <summary>
        /// Local lookup: narrows rows by itemNo according to identifier, then applies filter;
        /// overrideComposedItemCheck is passed through so a subclass can skip its composed-item
        /// exclusion.
        /// </summary>
        protected abstract StockItem GetStockItem(
            Predicate<StockItem> filter,
            string itemNo,
            StockItemIdentifierEnum identifier,
            bool overrideComposedItemCheck = false);
        protected abstract void DeleteStockItem(string recId);

        protected ItemHelper(IAppServices session)
        {
            // Throwing here means no other method needs to check session for null.
            this.session = session ?? throw new ArgumentNullException("session");
        }

        public static ItemHelper GetProductSpecificInstance(IAppServices session)
        {
            // Bridge installs get the corporate helper even when IsCorporate is false; every other
            // case gets the office helper. The session must also implement ISettingsManager.
            if ((session as ISettingsManager).IsCorporate
                || (session as ISettingsManager).AppSettings.ProductType == ElsaRaProductVersionEnum.ElsaRaBridge)
                return new ItemHelperCorporate(session);

            return new ItemHelperOffice(session);
        }

        public StockItem GetItem(
            string itemNo,
            StockItemIdentifierEnum identifier = StockItemIdentifierEnum.DontMind,
            bool overrideConfiguredSearch = false)
        {
            // Searches the session's depot with every criterion at DontMind or empty, no depot
            // filtering and the composed-item check left on.
            return GetItem(
                itemNo,
                (session as ISettingsManager).Depot,
                StockItemEnums.SearchActive.DontMind,
                StockItemEnums.SearchUnique.DontMind,
                string.Empty,
                StockItemEnums.SearchType.DontMind,
                string.Empty,
                identifier,
                string.Empty,
                overrideConfiguredSearch: overrideConfiguredSearch,
                filterByDepot: false,
                overrideComposedItemCheck: false
                );
        }

        public StockItem GetItem(
            string itemNo,
            string depot,
            StockItemEnums.SearchActive active = StockItemEnums.SearchActive.DontMind,
            StockItemEnums.SearchUnique unique = StockItemEnums.SearchUnique.DontMind,
            string customer = "",
            StockItemEnums.SearchType type = StockItemEnums.SearchType.DontMind,
            string grpCode = "",
            StockItemIdentifierEnum identifier = StockItemIdentifierEnum.DontMind,
            string prodGrp = "",
            bool mandatoryTestInspection = false,
            bool overrideConfiguredSearch = false,
            bool overrideComposedItemCheck = false,
            bool filterByDepot = false)
        {
            // Blank numbers return null before any server or database work and are not passed to
            // RecentItemHelper.
            if (string.IsNullOrWhiteSpace(itemNo))
                return null;

            // The ?? makes the database a fallback, searched only when the server call returns
            // null: offline, a failed transaction, an empty payload or an item the subclass
            // rejects. mandatoryTestInspection reaches the local filter as mandatoryInspection.
            var item = CallWebService(
                itemNo,
                depot,
                active,
                unique,
                customer,
                type,
                grpCode,
                identifier,
                prodGrp,
                mandatoryTestInspection,
                filterByDepot,
                overrideConfiguredSearch)
                ?? LoadItemFromDb(
                    itemNo,
                    active,
                    unique,
                    customer,
                    type,
                    grpCode,
                    identifier,
                    prodGrp,
                    mandatoryTestInspection,
                    overrideComposedItemCheck,
                    filterByDepot);

            // Runs for both outcomes, so a null item is passed on too.
            RecentItemHelper.AddStockItem(session, item);
            return item;
        }

        /// <summary>
        /// Database-only search, usable directly when no server call is wanted; the predicate is
        /// built here and applied by the subclass.
        /// </summary>
        public StockItem LoadItemFromDb(
            string itemNo,
            StockItemEnums.SearchActive active = StockItemEnums.SearchActive.DontMind,
            StockItemEnums.SearchUnique unique = StockItemEnums.SearchUnique.DontMind,
            string customer = "",
            StockItemEnums.SearchType type = StockItemEnums.SearchType.DontMind,
            string grpCode = "",
            StockItemIdentifierEnum identifier = StockItemIdentifierEnum.DontMind,
            string prodGrp = "",
            bool mandatoryInspection = false,
            bool overrideComposeditemCheck = false,
            bool filterByDepot = false)
        {
            var filter = BuildInternalDbFilter(itemNo, active, unique, customer, type, grpCode, identifier,
                prodGrp, mandatoryInspection, filterByDepot);
            return GetStockItem(filter, itemNo, identifier, overrideComposeditemCheck);
        }

        protected StockItem CallWebService(
            string itemNo,
            string depot,
            StockItemEnums.SearchActive active,
            StockItemEnums.SearchUnique unique,
            string customer,
            StockItemEnums.SearchType type,
            string grpCode,
            StockItemIdentifierEnum identifier,
            string prodGrp,
            bool mandatoryTestInspection,
            bool filterByDepot,
            bool overrideConfiguredSearch = false)
        {
            // Offline gives null at once, which sends GetItem to the local database.
            if (!session.Online)
                return null;

            // With overrideConfiguredSearch the advanced search settings are sent as an empty
            // string and the identifier is forced to ItemNo, so the number is not matched as a
            // barcode.
            var serializedAdvancedSearchConfig = overrideConfiguredSearch
                                             ? string.Empty
                                             : JsonConvert.SerializeObject(session.MobileSystemOptions.GetSearchConfig());
            if (overrideConfiguredSearch)
                identifier = StockItemIdentifierEnum.ItemNo;

            // DontMind becomes null for Active, Unique and Type, and blank text becomes null for
            // Customer, GrpCode and ProductGroup. For example, active = No sends Active = false
            // and customer = "" sends Customer = null. A single-depot system sends an empty Depot
            // whatever depot was given.
            var param = new GetStockItemParameter()
            {
                ItemNumber = itemNo,
                Depot = (session as ISettingsManager).SystemOptions.SingleDepot ? string.Empty : depot,
                ItemIsBarcode = identifier,
                Active = active == StockItemEnums.SearchActive.DontMind
                                  ? (bool?)null : active == StockItemEnums.SearchActive.Yes,
                Unique = unique == StockItemEnums.SearchUnique.DontMind
                                   ? (bool?)null : unique == StockItemEnums.SearchUnique.Yes,
                Type = type == StockItemEnums.SearchType.DontMind ? (StockItemEnums.SearchType?)null : type,
                Customer = string.IsNullOrWhiteSpace(customer) ? null : customer,
                GrpCode = string.IsNullOrWhiteSpace(grpCode) ? null : grpCode,
                ProductGroup = string.IsNullOrWhiteSpace(prodGrp) ? null : prodGrp,
                MandatoryInspection = mandatoryTestInspection,
                LanguageId = session.Userlicence.LanguageId,
                SerializedAdvancedSearchConfig = serializedAdvancedSearchConfig,
                FilterByDepot = filterByDepot,
                IsMultipleBarcodesOptionOn = session.SystemOptions.MultipleBarcodes
            };

            var functions = session.ExecuteTransaction(TransactionType.GetStockItem, param);

            // Both success and a non-null payload are needed; otherwise nothing is saved and null
            // is returned.
            if (functions.Success && functions.DataString != null)
            {
                return SaveResultToDatabase(functions);
            }

            return null;
        }

        /// <summary>
        /// ANDs every criterion into one predicate, and each criterion passes when it is DontMind
        /// or empty. Customer, group code and product group compare ignoring case.
        /// </summary>
        private Predicate<StockItem> BuildInternalDbFilter(string itemNo, StockItemEnums.SearchActive active,
            StockItemEnums.SearchUnique unique, string customer, StockItemEnums.SearchType type, string grpCode,
            StockItemIdentifierEnum identifier, string prodGrp, bool mandatoryInspection, bool filterByDepot)
        {
            // Type examples: Sale passes Asset, Vehicle, Restricted5 or Restricted3 items;
            // CategoryUoM passes only items whose ItemNo equals their GrpCode; Purchase needs
            // ConStock above 0. With mandatoryInspection the test code must not be the empty
            // string. With filterByDepot, non-unique items always pass and unique ones pass only
            // when CurrentDepot equals session.Depot, not the depot argument of GetItem.
            return item =>
                // check active search condition
                   (active == StockItemEnums.SearchActive.DontMind ||
                    (active == StockItemEnums.SearchActive.Yes && item.Active) ||
                    (active == StockItemEnums.SearchActive.No && !item.Active))
                // check uniqe search condition
                   && (unique == StockItemEnums.SearchUnique.DontMind ||
                       (unique == StockItemEnums.SearchUnique.Yes && item.Unique) ||
                       (unique == StockItemEnums.SearchUnique.No && !item.Unique))
                   && (string.IsNullOrWhiteSpace(customer) || item.CustomerCode.Equals(customer, StringComparison.InvariantCultureIgnoreCase))
                   && (string.IsNullOrWhiteSpace(grpCode) || item.GrpCode.Equals(grpCode, StringComparison.InvariantCultureIgnoreCase))
                   && (string.IsNullOrWhiteSpace(prodGrp) || item.PGroup.Equals(prodGrp, StringComparison.InvariantCultureIgnoreCase))
                   && (!mandatoryInspection || item.MandatoryInspectionTestCode != string.Empty)
                // check select search condition
                   && ((type == StockItemEnums.SearchType.DontMind)
                       || (type == StockItemEnums.SearchType.Purchase && item.ConStock > 0)
                       || (type == StockItemEnums.SearchType.Spares &&
                           (item.Type == StockItemEnums.ItemType.Vehicle || item.Type == StockItemEnums.ItemType.Restricted3))
                       || (type == StockItemEnums.SearchType.Sale &&
                           (item.Type == StockItemEnums.ItemType.Asset || item.Type == StockItemEnums.ItemType.Vehicle
                            || item.Type == StockItemEnums.ItemType.Restricted5 || item.Type == StockItemEnums.ItemType.Restricted3))
                       || (type == StockItemEnums.SearchType.CategoryUoM && item.ItemNo == item.GrpCode)
                       || (type == StockItemEnums.SearchType.ActiveFit && !item.Sold && item.Type != StockItemEnums.ItemType.Restricted2
                            && item.Type != StockItemEnums.ItemType.Composed && item.Type != StockItemEnums.ItemType.Restricted7)
                       || (type == StockItemEnums.SearchType.Gprs && item.Type == StockItemEnums.ItemType.Asset)
                       || (type == StockItemEnums.SearchType.Vehicle && item.Type == StockItemEnums.ItemType.Vehicle))
                // filter for current depot 
                   && (!filterByDepot || (!item.Unique || (item.Unique && item.CurrentDepot == session.Depot)));
        }
    }
}

/*
 * Corporate and Bridge variant of the stock item lookup, backed by the StockItemCorporate table
 * and by supplier recall rows keyed on ItemNo. A server result replaces both the stored item and
 * its recalls. A local lookup runs only while offline, attaches the stored recalls and rejects
 * disassembled items and components of composed items. BuildBookinParameters fills a one-unit
 * warranty-return book-in for the session's depot and user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers
{
    public class ItemHelperCorporate : ItemHelper
    {
        public ItemHelperCorporate(IAppServices session) : base(session)
        {
            
        }

        public static BookInServiceParameters BuildBookinParameters(
            string itemNo,
            IAppServices session)
        {
            // Start is now and end is one day later; NewRecId comes from Support.GetDummyRecId for
            // ElsaRaBridge, and service code and type are left empty or zero.
            var parms = new BookInServiceParameters
            {
                Type = ServiceRepairTypeEnum.WarrantyReturn,
                ItemNumber = itemNo,
                Depot = (session as ISettingsManager).Depot,
                Quantity = 1m,
                StartDate = DateTime.Now,
                EndDate = DateTime.Now.AddDays(1),
                TranDate = DateTime.Now,
                UserName = (session as ISettingsManager).Userlicence.Username,
                NewRecId =
                    Support.GetDummyRecId(ElsaRaProductVersionEnum.ElsaRaBridge),
                Details = string.Empty,
                ServiceCode = string.Empty,
                ServiceType = decimal.Zero
            };

            return parms;
        }

        public override IEnumerable<StockItem> GetProductSpecifcTableQuery()
        {
            return session.DBData.GetTable<StockItemCorporate>();
        }

        protected override StockItem SaveResultToDatabase(JSONResult tranResult)
        {
            var item = JsonConvert.DeserializeObject<StockItemCorporate>(tranResult.DataString);
            // A disassembled item is neither saved nor returned, so GetItem falls back to the
            // local database.
            if (item == null || item.IsDisassembledItem)
                return null;

            // Deleting first keeps one row per RecId; a blank RecId throws in DeleteStockItem
            // before anything is saved.
            DeleteStockItem(item.RecId);
            session.DBData.Save(item);

            // Old recalls for the item number are cleared so the stored set matches the server
            // result; a null list stores none and the returned item gets an empty list.
            DeleteSupplierRecall(item.ItemNo);

            if (item.SupplierRecalls != null)
            {
                foreach (var supplierRecall in item.SupplierRecalls)
                    session.DBData.Save(supplierRecall);
            }
            else
            {
                item.SupplierRecalls = new List<SupplierRecallDTO>();
            } 

            
            return item;
        }

        protected override StockItem GetStockItem(Predicate<StockItem> filter, string itemNo,
            CommonData.Enums.StockItemIdentifierEnum identifier, bool overrideComposedItemCheck = false)
        {
            // DontMind matches itemNo against ItemNo or Barcode, while ItemNo and Barcode each
            // match only that column.
            var resultsQuery = session.DBData.GetTable<StockItemCorporate>()
                .Where(a =>
                           ((int)identifier == (int)StockItemIdentifierEnum.DontMind && (a.ItemNo == itemNo || a.Barcode == itemNo))
                    || ((int)identifier == (int)StockItemIdentifierEnum.ItemNo && a.ItemNo == itemNo)
                    || ((int)identifier == (int)StockItemIdentifierEnum.Barcode && a.Barcode == itemNo)
                    );

            // While online this returns null, so the local fallback in GetItem finds an item only
            // offline.
            if (session.Online)
            {
                return null;
            }

            StockItemCorporate item;
            try
            {
                // SingleOrDefault throws when more than one row passes the filter; that and any
                // other error give null.
                item = resultsQuery.SingleOrDefault(a => filter(a));
            }
            catch (Exception)
            {
                return null;
            }

            if (item != null)
            {
                if (item.IsDisassembledItem)
                    return null;

                // Recalls are read from their own table, so the returned item carries the stored
                // set.
                var recalls = session.DBData.GetTable<SupplierRecallDTO>().Where(a => a.ItemNo == item.ItemNo).ToList();
                item.SupplierRecalls = recalls;
            }

            // Uses the searched itemNo and runs even when no row was found.
            if (!overrideComposedItemCheck && StockCompositionHelper.IsItemAComponentInAComposedItem(itemNo, session))
                return null;

            return item;
        }

        private void DeleteSupplierRecall(string itemNo)
        {
            var recalls = session.DBData.GetTable<SupplierRecallDTO>().Where(a => a.ItemNo == itemNo);
            session.DBData.DeleteCollection(recalls);
        }

        protected override void DeleteStockItem(string recId)
        {
            // A blank recId throws ArgumentException before any table access.
            if (string.IsNullOrWhiteSpace(recId))
                throw new ArgumentException("Value cannot be null or whitespace.", "recId");

            var item = session.DBData.GetTable<StockItemCorporate>().FirstOrDefault(a => a.RecId == recId);
            session.DBData.Delete(item);
        }
    }
}

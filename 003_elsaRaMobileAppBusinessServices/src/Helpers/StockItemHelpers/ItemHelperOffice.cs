/*
 * Office variant of the stock item lookup over the StockItemOffice table. A server result replaces
 * the stored item and clears its StockItemServiceDue rows. A local lookup returns the first
 * matching row, online or not, with no composed-item check. GetServiceTypeDetails fetches an
 * item's service types from the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;

using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.AppBusinessServices.Models;
using Newtonsoft.Json;


namespace elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers
{
    public class ItemHelperOffice : ItemHelper
    {
        public ItemHelperOffice(IAppServices session) : base(session)
        {

        }
        
        public override IEnumerable<StockItem> GetProductSpecifcTableQuery()
        {
            return session.DBData.GetTable<StockItemOffice>();
        }

        protected override StockItem SaveResultToDatabase(JSONResult tranResult)
        {
            StockItemOffice item = null;
            item = JsonConvert.DeserializeObject<StockItemOffice>(tranResult.DataString);

            if (item == null)
                return null;

            // A blank RecId throws here before anything is deleted or saved.
            DeleteStockItem(item.RecId);

            // All service-due rows for the item number are removed before the new item is saved;
            // the ? passes ItemNo as a query parameter.
            session.DBData.ExecuteNonQuery("Delete From StockItemServiceDue Where ItemNo = ?", item.ItemNo);
            session.DBData.Save(item);

            return item;
        }

        protected override StockItem GetStockItem(Predicate<StockItem> filter, string itemNo,
            CommonData.Enums.StockItemIdentifierEnum identifier, bool overrideComposeditemCheck = false)
        {
            // DontMind matches itemNo against ItemNo or Barcode, while ItemNo and Barcode each
            // match only that column.
            var resultsQuery = session.DBData.GetTable<StockItemOffice>()
                .Where(a => 
                           ((int)identifier == (int)StockItemIdentifierEnum.DontMind && (a.ItemNo == itemNo || a.Barcode == itemNo))
                    || ((int)identifier == (int)StockItemIdentifierEnum.ItemNo && a.ItemNo == itemNo)
                    || ((int)identifier == (int)StockItemIdentifierEnum.Barcode && a.Barcode == itemNo)
                    );

                // AsEnumerable applies the predicate in memory, and FirstOrDefault takes the first
                // passing row, so duplicates give the first match and do not throw.
                return resultsQuery.AsEnumerable().FirstOrDefault(a => filter(a));
         
        }

        public List<StockItemActiveService> GetServiceTypeDetails(string itemNo)
        {
                 var parm = new TextSearchParameter { SearchText = itemNo };

            var function = session.ExecuteTransaction(TransactionType.GetServiceTypeDetails, parm);

            // A failed transaction throws instead of returning an empty list.
            if (!function.Success)
                throw new Exception("Failed to execute transaction");

            var functionData = JsonConvert.DeserializeObject<List<ServicePeriodDetails>>(function.DataString);

            // Each server entry becomes one record with Name and TestCode, and ItemNo set from the
            // argument; nothing is stored locally.
            var serviceTypeList = functionData.Select(a => new StockItemActiveService()
                {
                    ItemNo = itemNo,
                    Name = a.Name,
                    TestCode = a.TestCode
                }).ToList();
            return serviceTypeList;
        }

        protected override void DeleteStockItem(string recId)
        {
            // A blank recId throws ArgumentException before any table access.
            if (string.IsNullOrWhiteSpace(recId))
                throw new ArgumentException("Value cannot be null or whitespace.", "recId");

            var item = session.DBData.GetTable<StockItemOffice>().FirstOrDefault(a => a.RecId == recId);
            session.DBData.Delete(item);
        }
    }
}

/*
 * Builds the list of items currently in service or repair and keeps it in FormState for a screen
 * that reads it after ItemsUpdated fires. LoadItems clears the list, fills it from a
 * GetServiceRecord transaction when the session is online or from locally stored
 * StockItemServiceRecord rows otherwise, then filters it, sorts it and raises ItemsUpdated. SortBy
 * and SearchForItem replace FormState.Items in place, so a narrowed search remains until the next
 * LoadItems. Initialize or Reset must run first, because every other public method dereferences
 * FormState. SaveState writes the form state and its items back through session.DBApp.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.MobileWorkingService;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.Core.ServiceModule
{
    public class AllItemsController
    {
        /// <summary>
        /// SortBy accepts this value for date order, 1 for item number and 2 for item description.
        /// </summary>
        public const int SortByDate = 0;

        private readonly Session session;

        public AllItemsController(Session session)
        {
            this.session = session;
        }

        public event EventHandler ItemsUpdated;

        public AllItemsFormState FormState { get; set; }

        /// <summary>
        /// Kept so that LoadItems can reapply the last chosen order after reloading.
        /// </summary>
        public int CurrentSortOrder { get; set; }

        public void Initialize()
        {
            FormState = session.DBApp.LoadSingle<AllItemsFormState>();
            // Items is marked Ignore on the form state, so it is not stored with the single form
            // row and is loaded from its own table instead.
            FormState.Items = session.DBApp.LoadAll<ServiceSearchResult>().ToList();
        }

        public void SaveState()
        {
            session.DBApp.FlushSingle(FormState);
            // Items are written separately for the same reason they are loaded separately in
            // Initialize.
            session.DBApp.Flush(FormState.Items);
        }

        public void Reset()
        {
            // A fresh state has Filter Both, State Initial and an empty list; CurrentSortOrder is
            // left unchanged.
            FormState = new AllItemsFormState();
        }

        public void SortBy(int value)
        {
            CurrentSortOrder = value;

            var newList = new List<ServiceSearchResult>();

            switch (value)
            {
            case SortByDate:
                newList = FormState.Items.OrderBy(a => a.Date).ToList();
                break;
            case 1: // item number
                newList = FormState.Items.OrderBy(a => a.ItemNo).ToList();
                break;
            case 2: // item description
                newList = FormState.Items.OrderBy(a => a.ItemDesc).ToList();
                break;
            }

            FormState.Items = newList;

            // When called from LoadItems, this raises the event once here and once more at the end
            // of LoadItems.
            RaiseItemsUpdated();
        }

        public void LoadItems()
        {
            FormState.State = AllItemsFormState.StateEnum.ItemsLoaded;
            // Both search paths append to Items, so it must be emptied first or results from an
            // earlier load would remain.
            FormState.Items = new List<ServiceSearchResult>();

            if (session.Online)
            {
                SearchForItemsOnline();
            }
            else
            {
                SearchForItemsOffline();
            }

            // Filtering runs before sorting, so only the surviving items are ordered.
            FilterItems();

            SortBy(CurrentSortOrder);

            RaiseItemsUpdated();
        }

        public void SearchForItem(string itemNo)
        {
            // Matches are substrings of ItemNo or Barcode, searched in the current Items rather
            // than a fresh load, so repeated searches keep narrowing. Items with a null Barcode
            // can still match on ItemNo. For example, "12" matches item "A123".
            var matches = FormState.Items.Where(a => a.ItemNo.Contains(itemNo) || (a.Barcode != null && a.Barcode.Contains(itemNo))).ToList();
            // Corporate sessions also check the local Barcode table. Each barcode containing the
            // text pulls in every listed item with that ItemNo, unless that item number is already
            // among the matches.
            if (session.IsCorporate)
            {
                var barcodes = session.DBData.GetTable<Barcode>().Where(b => b.BarcodeNo.Contains(itemNo));
                foreach (Barcode barcode in barcodes.ToList())
                {
                    if (!matches.Any(a => a.ItemNo == barcode.ItemNo))
                    {
                        List<ServiceSearchResult> items = FormState.Items.Where(a => a.ItemNo.Equals(barcode.ItemNo)).ToList();
                        matches.AddRange(items);
                    }
                }
            }

            FormState.Items = matches;

            RaiseItemsUpdated();
        }
        
        public string[] GetFilterOptions()
        {
            // The entries follow the declaration order of AllItemsFormState.FilterEnum: Both,
            // InService, InRepair, RequiresTest.
            return new string[] 
            { 
                Strings.InServiceAndRepair,
                Strings.InService, 
                Strings.InRepair,
                Strings.RequiresTest
            };
        }   

        private void RaiseItemsUpdated()
        {
            // Does nothing when no handler is attached.
            ItemsUpdated?.Invoke(this, new EventArgs());
        }

        private void SearchForItemsOnline()
        {
            var t = new Transaction(TransactionType.GetServiceRecord);

            // The request is scoped to session.Depot and carries the language and mobile option
            // flags the server reads for this search.
            t.Parameters.Add(ParameterType.Barcode, string.Empty);
            t.Parameters.Add(ParameterType.UseBarCode, 0);
            t.Parameters.Add(ParameterType.Depot, session.Depot);
            t.Parameters.Add(ParameterType.ItemGroup, 0);
            t.Parameters.Add(ParameterType.UseMultiLanguageItemDescriptions, session.SystemOptions.UseMultiLanguageItemDescriptions);
            t.Parameters.Add(ParameterType.LanguageId, session.Userlicence.LanguageId);
            t.Parameters.Add(ParameterType.AllowOnSiteRepair, session.MobileSystemOptions.AllowOnSiteRepair);
            t.Parameters.Add(ParameterType.ConfirmBookInOutItemFromOtherDepot, session.MobileSystemOptions.ConfirmBookInOutItemFromOtherDepot);
            var result = session.ExecuteTransaction(t);

            if (result.Success)
            {
                foreach (DataRow r in result.Data.Tables[TableNames.StockItemServiceRecordSearch].Rows)
                {
                    var res = new ServiceSearchResult();
                    res.ItemNo = r["ItemNo"].ToString();
                    res.Details = r["details"].ToString();
                    res.Depot = r["depot"].ToString();
                    res.Quantity = r["qty"].ConvertToDouble();
                    // The trimmed RecId is the value FilterItems later passes as TranRecId when it
                    // checks for existing transactions.
                    res.RecId = r["recid"].ToString().Trim();
                    res.TestCode = r["TestCode"].ToString();
                    // Convert.ToInt32 throws a FormatException if TestCount is empty or not
                    // numeric.
                    res.TestCount = Convert.ToInt32(r["TestCount"].ToString());
                    res.ItemDesc = r["Desc#1"].ToString();
                    res.Barcode = r["Barcode"].DataSetToString();

                    DateTime date;
                    // If the date cannot be parsed, it stays DateTime.MinValue, so such rows come
                    // first in date order.
                    DateTime.TryParse(r["SDate"].ToString(), out date);
                    res.Date = date;

                    // Only the LHS product type reads the sub-group and test-progress counts; on
                    // other products those counts stay 0.
                    if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.LHS)
                    { 
                        res.SubGroup = r["GrpCode"].ToString();
                        res.ItemDesc = r["Desc#1"].ToString();
                        res.IncompleteTestCount = r["IncompleteTestsCount"].DataSetToInt();
                        res.PartiallySavedTestCount = r["PartiallySavedTestsCount"].DataSetToInt();
                    }

                    // A Type of 0 maps to Repair; every other value maps to Service.
                    if (Convert.ToInt16(r["Type"]) == 0)
                    {
                        res.Type = ServiceSearchResult.ResultType.Repair;
                    }
                    else
                    {
                        res.Type = ServiceSearchResult.ResultType.Service;
                    }

                    // With SaveIncompleteTests on, rows with incomplete tests are left out.
                    // Outside LHS the count is never read and stays 0, so every row is kept.
                    if (session.MobileSystemOptions.SaveIncompleteTests)
                    {
                        if (res.IncompleteTestCount == 0)
                        {
                            FormState.Items.Add(res);
                        }
                    }
                    else
                    {
                        FormState.Items.Add(res);
                    }
                }

                // For corporate sessions, returned barcodes replace the local barcodes of the same
                // items. All deletions run inside the loop, before the single BulkSave. Because of
                // this, a second row for the same item does not delete barcodes collected earlier
                // in the loop.
                if (session.IsCorporate)
                {
                    List<Barcode> barcodeList = new List<Barcode>();
                    //if there are barcodes returned, update the local barcodes table
                    if (result.Data.Tables[TableNames.Barcodes] != null && result.Data.Tables[TableNames.Barcodes].Rows.Count > 0)
                    {
                        //first clear out all barcodes associated with returned items
                        foreach (DataRow row in result.Data.Tables[TableNames.Barcodes].Rows)
                        {
                            DeleteBarcodes(row["ITEMNO"].ToString());
                            Barcode barcode = new Barcode()
                            {
                                ItemNo = row["ItemNo"].ToString(),
                                BarcodeNo = row["Barcode"].ToString()
                            };
                            barcodeList.Add(barcode);
                        }

                        session.DBData.BulkSave(barcodeList);
                    }
                }
            }
        }

        private void DeleteBarcodes(string itemNo)
        {
            var barcodes = session.DBData.GetTable<Barcode>().Where(a => a.ItemNo == itemNo);
            session.DBData.DeleteCollection(barcodes);
        }

        private void SearchForItemsOffline()
        {
            // The offline path leaves Barcode, ItemDesc and SubGroup unset. It also does not apply
            // the SaveIncompleteTests exclusion used online.
            var services = session.DBData.LoadAll<StockItemServiceRecord>();

            foreach (StockItemServiceRecord service in services)
            {
                var result = new ServiceSearchResult();

                result.ItemNo = service.ItemNo;
                result.Details = service.Details;
                result.Depot = service.Depot;
                result.Quantity = service.Qty;
                result.RecId = service.InspRecId;
                result.TestCode = service.TestCode;
                result.TestCount = service.TestRecordCount;
                result.Date = service.StartDate;

                if (service.Type == StockItemServiceRecord.ServiceTypeEnum.Repair)
                {
                    result.Type = ServiceSearchResult.ResultType.Repair;
                }
                else
                {
                    result.Type = ServiceSearchResult.ResultType.Service;
                }

                FormState.Items.Add(result);
            }
        }

        /// <summary>
        /// Filters the items by the current filter setting and drops those already received.
        /// </summary>
        private void FilterItems()
        {
            if (FormState.Filter == AllItemsFormState.FilterEnum.InRepair)
            {
                FormState.Items = FormState.Items.Where(x => x.Type == ServiceSearchResult.ResultType.Repair).ToList();
            }
            else if (FormState.Filter == AllItemsFormState.FilterEnum.InService)
            {
                FormState.Items = FormState.Items.Where(x => x.Type == ServiceSearchResult.ResultType.Service).ToList();
            }
            else if (FormState.Filter == AllItemsFormState.FilterEnum.RequiresTest)
            {
                // RequiresTest keeps items that have a test code but no test records yet.
                FormState.Items = FormState.Items.Where(x => x.TestCode != string.Empty && x.TestCount == 0).ToList();
            }

            // This step runs for every filter, including Both.
            FormState.Items = FormState.Items.Where(x => !session.CheckTransactionExists(
                    TransactionType.ReceiveServicedItems, ParameterType.TranRecId, x.RecId)).ToList();
        }
    }
}

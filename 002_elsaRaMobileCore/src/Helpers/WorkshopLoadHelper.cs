/*
 * Loads a workshop works order by job number, first refreshing the local SQLite copy from an
 * online transaction when the session is online and offline data was not requested. GetJob keeps a
 * few values from any stored order, deletes that order and its items, allocations and tests, then
 * deserializes the fresh order from the transaction's JSON. It saves the order with its items,
 * allocations, tests and supplier recalls, and for corporate sessions also its final inspections
 * and attached documents. Whatever happens online, the job is then read back through LoadOrder and
 * recorded with RecentItemHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.Workshop;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System.Data;
using NLog;

namespace elsaRa.Mobile.Core.Helpers
{
    public abstract class WorkshopLoadHelper : WorkshopHelperBase, IWorkshopHelper
    {
        protected WorkshopLoadHelper(ISession session) : base(session) { }

        /// <summary>
        /// Picks the concrete helper: corporate sessions get WorkshopLoadHelperCorporate, every
        /// other session gets WorkshopLoadHelperOffice.
        /// </summary>
        public static IWorkshopHelper GetProductSpecificInstance(ISession session)
        {
            if (session.IsCorporate)
            {
                return new WorkshopLoadHelperCorporate(session);
            }
            return new WorkshopLoadHelperOffice(session);
        }

        /// <summary>
        /// Product-specific hooks that each concrete subclass must supply.
        /// </summary>
        protected abstract string GetDeliveryAddress(DataRow dr);
        protected abstract WorksOrderItem.TypeEnum GetItemType(int type);
        protected abstract double GetToFollow(DataRow dr);

        public WorksOrder GetJob(string number, bool useOfflineData, bool workshopJobJourney = false)
        {
            // Defaults used when no order is stored locally; DateTime.MinValue serves as the "no
            // start time" marker that SaveWebServiceWorksOrder checks before restoring it.
            var selectedItemRecid = string.Empty;
            var startTime = DateTime.MinValue;
            var recharge = false;
            var labour = 0.0;
            var notes = string.Empty;

            // When offline, or when the caller asks for offline data, the transaction is skipped
            // and only the local copy is loaded.
            if (session.Online && !useOfflineData)
            {
                var parameters = new GetWorksOrderParameters
                {
                    JobNo = number,
                    GPAddresses = session.SystemOptions.GPAddresses,
                    LanguageId = session.Userlicence.LanguageId,
                    UseMultiLanguageItemDescription = session.SystemOptions.UseMultiLanguageItemDescriptions,
                    Depot = session.Depot,
                    FinalInspection = session.MobileSystemOptions.FinalInspection,
                    ReEnterFitterComplete = session.MobileSystemOptions.ReEnterFitterComplete,
                    EnterDepotFilter = session.MobileSystemOptions.EnterDepotFilter,
                    WorkshopJobJourney = workshopJobJourney
                };

                var results = session.ExecuteTransaction(TransactionType.GetWorkshopJourney, parameters);

                if (results.Success)
                {
                    //Get saved Works Order
                    var wop = session.DBData.GetTable<WorksOrder>().FirstOrDefault(x => x.JobNo == number);

                    if (wop != null)
                    {
                        //Grab current works order values
                        notes = wop.PODNotes;
                        startTime = wop.StartTime;
                        recharge = wop.Recharge;
                        labour = wop.OldLabour;
                        selectedItemRecid = wop.SelectedItemRecid;
                    }
                    //Delete the works order
                    DeleteOrder(number);

                    //Save order number into local db
                    if (results.Success && results.DataString != null)
                    {
                        var drws = JsonConvert.DeserializeObject<List<WorksOrder>>(results.DataString);
                        // Only the first deserialized order is used; stored recalls for its items
                        // are cleared first so the incoming recalls replace them.
                        if (drws.Count > 0)
                        {
                            DeleteSupplierRecalls(drws[0].Items);
                            var worksOrder = SaveWebServiceWorksOrder(startTime, recharge, labour, selectedItemRecid, drws[0], notes);

                            SaveWebServiceWorksOrderItem(worksOrder.Items);
                        }
                    }
                }
            }

            var offlineorder = LoadOrder(number);

            // A null order passes a null type name rather than dereferencing it.
            RecentItemHelper.AddWorksOrder(session, offlineorder, offlineorder != null ? offlineorder.TypeName : null);

            return offlineorder;
        }

        private WorksOrder SaveWebServiceWorksOrder(DateTime startTime, bool recharge, double labour, string selectedItemRecid,
            WorksOrder worksOrder, string notes)
        {
            var newWorksOrder = worksOrder;

            // Local values win only for a partially complete job when SaveJobsWhenNotComplete is
            // off; in every other case the server's values are saved as received.
            if (newWorksOrder.PartiallyComplete && !session.MobileSystemOptions.SaveJobsWhenNotComplete)
            {
                newWorksOrder.OldLabour = labour;
                newWorksOrder.Recharge = recharge;
                newWorksOrder.SelectedItemRecid = selectedItemRecid;
                newWorksOrder.PODNotes = notes;

                // Start time is restored only if one was captured, e.g. a stored order with
                // StartTime MinValue leaves the server's StartTime in place.
                if (startTime != DateTime.MinValue)
                {
                    newWorksOrder.StartTime = startTime;
                }
            }

            session.DBData.Save(newWorksOrder);

            // Final inspections are replaced wholesale: those stored for the job are deleted, then
            // the incoming set is bulk saved.
            if (session.IsCorporate && session.MobileSystemOptions.FinalInspection)
            {
                var deleteFinalInspections =
                    session.DBData.GetTable<WorksOrderFinalInspection>().Where(a => a.JobNo == worksOrder.JobNo);

                session.DBData.DeleteCollection(deleteFinalInspections);
                session.DBData.BulkSave(worksOrder.WorksOrderFinalInspections);
            }

            if (session.IsCorporate)
            {
                // Attached documents are matched on OrderNo against the job number and replaced
                // the same way.
                var deleteAttachedDocuments =
                    session.DBData.GetTable<AttachedDocuments>().Where(a => a.OrderNo == worksOrder.JobNo);

                session.DBData.DeleteCollection(deleteAttachedDocuments);
                session.DBData.BulkSave(worksOrder.WorksOrderAttachedDocuments);
            }

            return newWorksOrder;
        }

        private void SaveWebServiceWorksOrderItem(List<WorksOrderItem> worksOrderItems)
        {
            var logger = LogManager.GetCurrentClassLogger();

            //Delete previous Order items
            foreach (var item in worksOrderItems)
            {
                var wa =
                    session.DBData.GetTable<WorksOrderAllocation>()
                        .Where(a => a.InspPARITEM == item.InspRECID);
                var wit =
                    session.DBData.GetTable<WorksOrderItemTest>().Where(a => a.InspParItem == item.InspRECID);

                session.DBData.DeleteCollection(wa);
                session.DBData.DeleteCollection(wit);
            }

            // Supplier recalls are saved once per ItemNo: if two items share ItemNo "A", only the
            // first item's recalls are written. This check uses AppSettings.ProductType rather
            // than session.IsCorporate.
            var duplicateItemNos = new List<string>();
            foreach (var item in worksOrderItems)
            {
                if (session.AppSettings.ProductType == ElsaRaProductVersionEnum.Corporate)
                {
                    if (!duplicateItemNos.Contains(item.ItemNo))
                    {
                        SaveWebServiceSupplierRecalls(item.SupplierRecalls);
                        duplicateItemNos.Add(item.ItemNo);
                    }
                }

                session.DBData.Save(item);

                if (session.MobileSystemOptions.WriteTraceCodeToFile)
                {
                    // If tracing throws, continue skips this item's allocations and tests,
                    // although the item itself has already been saved.
                    try
                    {
                        logger.Info("Trace for Works Order Item");
                        logger.Info("Works Order Item details : " + item.InspRECID + " " + item.ItemNo + " ");
                        LogManager.Flush();
                    }
                    catch (Exception exception)
                    {
                        logger.Error(exception, "An error occurred while tracing the Works Order Item.");
                        continue;
                    }
                }

                SaveWebServiceWorkshopAllocations(item.Allocations);
                SaveWebServiceWorkshopItemTests(item.Tests);
            }
        }

        /// <summary>
        /// Saves each allocation row in list order.
        /// </summary>
        private void SaveWebServiceWorkshopAllocations(List<WorksOrderAllocation> wopAllocations)
        {
            foreach (var wa in wopAllocations)
            {
                session.DBData.Save(wa);
            }

        }

        /// <summary>
        /// Saves each test, tracing its details first when WriteTraceCodeToFile is on.
        /// </summary>
        private void SaveWebServiceWorkshopItemTests(List<WorksOrderItemTest> wopTests)
        {
            var logger = LogManager.GetCurrentClassLogger();

            foreach (var tests in wopTests)
            {
                if (session.MobileSystemOptions.WriteTraceCodeToFile)
                {
                    try
                    {
                        logger.Info("Trace for Tests");
                        logger.Info("Test details : " + tests.InspParItem + " " + tests.Title + " " + tests.JobNo + " " +
                                    tests.TestCode + " ");
                        LogManager.Flush();
                    }
                    catch (Exception exception)
                    {
                        logger.Error(exception, "An error occurred while tracing the Tests.");
                        // A tracing failure here skips saving this test.
                        continue;
                    }
                }
                session.DBData.Save(tests);
            }

        }

        private void SaveWebServiceSupplierRecalls(List<SupplierRecallDTO> supplierRecalls)
        {
            foreach (var recall in supplierRecalls)
            {
                session.DBData.Save(recall);
            }
        }

        /// <summary>
        /// Removes an order in two passes: first through the ORM tables, linking items to the order
        /// by InspPARITEM = order InspRECID and children to items by their InspRECID; then by raw
        /// SQL on JobNo, which also catches rows not reachable through those links.
        /// </summary>
        private void DeleteOrder(string orderNo)
        {
            var wops = session.DBData.GetTable<WorksOrder>().Where(a => a.JobNo == orderNo);
            foreach (var wop in wops)
            {
                var items = session.DBData.GetTable<WorksOrderItem>().Where(a => a.InspPARITEM == wop.InspRECID);
                foreach (var item in items)
                {
                    var wa =
                        session.DBData.GetTable<WorksOrderAllocation>()
                            .Where(a => a.InspPARITEM == item.InspRECID);
                    var wit =
                        session.DBData.GetTable<WorksOrderItemTest>().Where(a => a.InspParItem == item.InspRECID);

                    session.DBData.DeleteCollection(wa);
                    session.DBData.DeleteCollection(wit);
                }
                // Children are deleted before their item, and items before their order.
                session.DBData.DeleteCollection(items);
            }
            session.DBData.DeleteCollection(wops);

            // The job number is bound to the ? placeholder instead of being concatenated into the
            // SQL; tests and allocations go before items, and items before the order.
            var delWit = "Delete From WorksOrderItemTest Where JobNo = ?";
            session.DBData.ExecuteNonQuery(delWit, new object[] { orderNo });

            var delWa = "Delete From WorksOrderAllocation Where JobNo = ?";
            session.DBData.ExecuteNonQuery(delWa, new object[] { orderNo });

            var delWorderItem = "Delete From WorksOrderItem Where JobNo = ?";
            session.DBData.ExecuteNonQuery(delWorderItem, new object[] { orderNo });

            var delWorder = "Delete From WorksOrder Where JobNo = ?";
            session.DBData.ExecuteNonQuery(delWorder, new object[] { orderNo });
        }

        /// <summary>
        /// Deletes every stored recall whose ItemNo matches any of the given items; ItemNos that
        /// appear more than once are simply queried again.
        /// </summary>
        private void DeleteSupplierRecalls(List<WorksOrderItem> items)
        {
            foreach (var item in items)
            {
                var recalls = session.DBData.GetTable<SupplierRecallDTO>().Where(a => a.ItemNo == item.ItemNo);
                session.DBData.DeleteCollection(recalls);
            }
        }
    }
}

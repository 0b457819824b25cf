/*
 * Shared base for workshop helpers. It builds a works order and its related rows from the local
 * database by job number, and corporate sessions load more detail than others.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using System.Linq;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Search.Workshop
{
    public abstract class WorkshopHelperBase
    {
        protected IAppServices session;

        protected WorkshopHelperBase(IAppServices session)
        {
            this.session = session;
        }

        /// <summary>
        /// Returns null when no order has this job number. Otherwise it returns the order with
        /// Items and their Tests filled, plus further rows that depend on session.IsCorporate.
        /// </summary>
        protected WorksOrder LoadOrder(string number)
        {
            var order = session.DBData.GetTable<WorksOrder>().Where(x => x.JobNo == number).FirstOrDefault();
            if (order != null)
            {
                order.Items = session.DBData.GetTable<WorksOrderItem>().Where(x => x.JobNo == number).ToList();
                if (session.IsCorporate)
                {
                    foreach (var item in order.Items)
                    {
                        // Allocations link to an item through its InspRECID, and supplier recalls
                        // match on item number.
                        item.Allocations = session.DBData.GetTable<WorksOrderAllocation>().Where(x => x.InspPARITEM == item.InspRECID).ToList();
                        item.SupplierRecalls = session.DBData.GetTable<SupplierRecallDTO>().Where(x => x.ItemNo == item.ItemNo).ToList();
                    }

                    //Get any final inspection records
                    order.WorksOrderFinalInspections = session.DBData.GetTable<WorksOrderFinalInspection>().Where(a => a.JobNo == order.JobNo).ToList();

                    //Get any attached documents
                    order.WorksOrderAttachedDocuments = session.DBData.GetTable<AttachedDocuments>().Where(a => a.OrderNo == order.JobNo).ToList();
                }
                else if (order.Items.Count > 0)
                {
                    // Outside corporate sessions, every allocation for the job is attached to the
                    // first item; this step fills no other item's Allocations.
                    order.Items[0].Allocations = session.DBData.GetTable<WorksOrderAllocation>().Where(x => x.JobNo == number).ToList();
                }

                foreach (var item in order.Items)
                {
                    // Tests must match both the item's InspRECID and this job number.
                    item.Tests = session.DBData.GetTable<WorksOrderItemTest>().Where(x => x.InspParItem == item.InspRECID && x.JobNo == number).ToList();
                }
            }
            return order;
        }
    }
}

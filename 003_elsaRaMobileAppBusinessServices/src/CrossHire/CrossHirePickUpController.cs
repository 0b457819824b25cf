/*
 * Handles picking up cross-hire items for one order: Initialise loads the order's details,
 * UpdateItem adds entered quantities, SaveState keeps unfinished work in the app database, and
 * Save sends the collection as an XIssue transaction. After sending, collected totals are updated,
 * the finish callback learns whether the order is complete, the stored search result is rewritten,
 * and Reset clears the saved state. Saved state lives under one fixed tag, so only one unfinished
 * session exists at a time, and one belonging to another order is ignored when loading.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.CrossHire
{
    public class CrossHirePickUpController : CrossHireNotesController
    {
        readonly IAppServices session;
        /// <summary>
        /// Save calls this once, passing true when every item's collected quantity equals its
        /// ordered quantity.
        /// </summary>
        readonly Action<bool> finish;

        public CrossHirePickUpController(IAppServices session, string orderNumber, Action<bool> finish)
            : base(session, orderNumber)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (finish == null)
            {
                throw new ArgumentNullException(nameof(finish));
            }

            this.session = session;
            this.finish = finish;
        }

        /// <summary>
        /// Does nothing if details are already loaded. Otherwise a saved unfinished session for this order wins
        /// over the downloaded search result, so partly entered quantities survive a restart.
        /// </summary>
        public override void Initialise()
        {
            // Details that are already loaded are kept, so calling this again does not overwrite
            // quantities entered in this session.
            if (crossHire != null)
            {
                return;
            }

            SerializedController controller = GetSavedState();

            if (controller != null)
            {
                crossHire = JsonConvert.DeserializeObject<CrossHireDetails>(controller.Data);
            }

            // The saved row is shared by all orders, so a row for a different order number is
            // dropped and the downloaded data is used instead.
            if (crossHire != null && crossHire.OrderNumber != orderNumber)
            {
                crossHire = null;
            }

            if (crossHire == null)
            {
                CrossHireSearchResult result = session
                    .DBData.GetTable<CrossHireSearchResult>()
                    .Where(a => a.OrderNumber == orderNumber)
                    .SingleOrDefault();

                if (result == null)
                {
                    // Neither saved state nor a downloaded search result exists for this order, so
                    // there is nothing to pick against.
                    throw new ArgumentException("Failed to obtain data");
                }

                crossHire = JsonConvert.DeserializeObject<CrossHireDetails>(result.SerializedData);
            }
        }

        private SerializedController GetSavedState()
        {

            return session
                .DBApp.GetTable<SerializedController>()
                .Where(a => a.Tag == "CrossHirePickUpController")
                .SingleOrDefault();
        }

        public void UpdateItem(string recId, decimal qty)
        {
            // SingleOrDefault also throws if two items share the same RecId.
            PopItem item = Items.SingleOrDefault(a => a.RecId == recId);
            if (item == null)
            {
                throw new NullReferenceException(nameof(recId));
            }

            // Quantities add up, so calling with 2 and then 1 leaves 3 to send.
            item.QuantityProcessedThisSession += qty;
        }

        public void SaveState()
        {
            if (crossHire == null)
            {
                return;
            }

            SerializedController controller = session
                .DBApp.GetTable<SerializedController>()
                .Where(a => a.Tag == "CrossHirePickUpController")
                .SingleOrDefault();

            if (controller == null)
            {
                // The first save creates the single row under the fixed tag, and later saves
                // overwrite its Data.
                controller = new SerializedController
                {
                    Tag = "CrossHirePickUpController",
                };
            }

            controller.Data = JsonConvert.SerializeObject(crossHire);
            session.DBApp.Save(controller);
        }

        public void Save()
        {
            CollectCrossHireItemsParameters parameters = new CollectCrossHireItemsParameters
            {
                PurchaseOrderNumber = crossHire.OrderNumber,
                CrossHireItemCollection = GetCollectionDetails(),
                MobileActionParameters = GetNotesParameter(),
            };

            session.SaveTransaction(TransactionType.XIssue, parameters);

            foreach (var parameterItem in parameters.CrossHireItemCollection)
            {
                // Moves the session quantity into the collected total, so ordered 5, collected 2,
                // session 3 becomes collected 5, session 0. Only the items that were sent in the
                // parameters are touched.
                crossHire.Items.Single(a => a.RecId == parameterItem.RecId).QuantityCollected += parameterItem.Quantity;
                crossHire.Items.Single(a => a.RecId == parameterItem.RecId).QuantityProcessedThisSession = 0;
            }

            // Checked after the quantities above are added, so it reflects collected totals
            // including this send.
            bool allProcessed = Items.All(a => a.QuantityCollected == a.QuantityOrdered);

            finish(allProcessed);

            // This must run before Reset, because Reset sets crossHire to null. Writing the search
            // result back lets later searches see the new collected totals.
            UpdateSavedSearchResult();

            Reset();
        }

        public void Reset()
        {
            SerializedController controller = GetSavedState();

            if (controller != null)
            {
                session.DBApp.Delete(controller);
            }

            // Clearing crossHire makes the next Initialise reload the details instead of returning
            // early.
            crossHire = null;
        }

        private System.Collections.Generic.List<CrossHireItemCollection> GetCollectionDetails()
        {
            // Items that are already fully collected are left out, and each remaining item sends
            // its session quantity stamped with the current local time.
            return crossHire.Items
                .Where(a => a.QuantityCollected != a.QuantityOrdered)
                .Select(a => new CrossHireItemCollection
                {
                    RecId = a.RecId,
                    Quantity = a.QuantityProcessedThisSession,
                    LastDel = DateTime.Now,
                })
                .ToList();
        }

        private void UpdateSavedSearchResult()
        {
            // Throws if the order's search result has been removed since the details were loaded.
            CrossHireSearchResult result = session
                .DBData.GetTable<CrossHireSearchResult>()
                .Where(a => a.OrderNumber == crossHire.OrderNumber)
                .SingleOrDefault();

            if (result == null)
            {
                throw new ArgumentException("Failed to obtain saved data");
            }

            result.SerializedData = JsonConvert.SerializeObject(crossHire);
            session.DBData.Save(result);
        }
    }
}

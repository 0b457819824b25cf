/*
 * Drives the drop-off of cross-hire items for one order. Initialise loads the order's details from
 * an in-progress saved state, or else from the stored search result. UpdateItem adds this
 * session's quantities per item, and SaveState keeps that work under a single tag so it can be
 * resumed. Save sends a collection transaction with the note attached, reports through the finish
 * callback whether every item is fully returned, and folds this session's quantities into the
 * returned totals. It then writes the details back over the search result and clears the saved
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using GalaSoft.MvvmLight;

namespace elsaRa.Mobile.AppBusinessServices.CrossHire
{
    public class CrossHireDropOffController : CrossHireNotesController
    {
        /// <summary>
        /// Hides the base class's session field; both hold the instance passed to the constructor.
        /// </summary>
        private readonly IAppServices session;
        /// <summary>
        /// Called once per Save, with true when every item's returned quantity reaches its ordered
        /// quantity.
        /// </summary>
        private readonly Action<bool> finish;

        public CrossHireDropOffController(IAppServices session, string orderNumber, Action<bool> finish)
            : base(session, orderNumber)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.finish = finish ?? throw new ArgumentNullException(nameof(finish));
        }

        public override void Initialise()
        {
            // A second call is a no-op, so in-memory edits made since loading are kept.
            if (crossHire != null)
            {
                return;
            }

            SerializedController savedData = GetSavedState();

            // Saved work for the same order takes precedence over the search result, so a resumed
            // drop-off keeps its session quantities.
            if (savedData != null)
            {
                crossHire = JsonConvert.DeserializeObject<CrossHireDetails>(savedData.Data);
                return;
            }

            CrossHireSearchResult search = session.DBData.GetTable<CrossHireSearchResult>().Where(a => a.OrderNumber == orderNumber).SingleOrDefault();

            if (search == null)
            {
                throw new ArgumentException("Failed to obtain data");
            }

            crossHire = JsonConvert.DeserializeObject<CrossHireDetails>(search.SerializedData);
        }

        private SerializedController GetSavedState()
        {
            SerializedController saved = session.DBApp.GetTable<SerializedController>().Where(a => a.Tag == nameof(CrossHireDropOffController)).SingleOrDefault();

            // One row per tag is shared by all orders, and SingleOrDefault throws if more than one
            // row carries it. The row counts as saved state only when its deserialised order
            // number matches this controller's, so work left from another order is ignored.
            return saved != null && JsonConvert.DeserializeObject<CrossHireDetails>(saved.Data)?.OrderNumber == orderNumber ? saved : null;
        }

        public void UpdateItem(string recId, decimal qty)
        {
            PopItem item = Items.SingleOrDefault(a => a.RecId == recId);

            if (item == null)
            {
                throw new NullReferenceException(nameof(recId));
            }

            // Adds rather than replaces: calls with 2 and then 3 leave 5 for this session, and a
            // negative qty lowers it.
            item.QuantityProcessedThisSession += qty;
        }

        public void SaveState()
        {
            if (crossHire == null)
            {
                return;
            }

            // Reuses the one row for this tag whatever order it held, so saving replaces any other
            // order's stored state.
            SerializedController data = session.DBApp.GetTable<SerializedController>().Where(a => a.Tag == nameof(CrossHireDropOffController)).SingleOrDefault() ??
                                        new SerializedController { Tag = nameof(CrossHireDropOffController) };

            data.Data = JsonConvert.SerializeObject(crossHire);
            session.DBApp.Save(data);
        }

        public void Save()
        {
            // Initialise must have loaded crossHire first, since every field below reads it.
            var parameter = new CollectCrossHireItemsParameters
            {
                PurchaseOrderNumber = crossHire.OrderNumber,
                CrossHireItemCollection = GetCollectionDetails(),
                MobileActionParameters = GetNotesParameter()
            };

            session.SaveTransaction(TransactionType.CrossHireItemCollect, parameter);
            // Judged on the stored quantities plus this session's amounts, which are added below.
            bool allCollected = Items.All(a => a.QuantityReturned + parameter.CrossHireItemCollection.Where(p => p.RecId == a.RecId).Sum(p => p.Quantity) == a.QuantityOrdered);

            //inform the that we have finished, prior to aftersaves so any further wizarding happens once forms is in background
            finish(allCollected);

            // Moves each sent quantity into QuantityReturned and zeroes the session count:
            // returned 3 with 2 sent becomes returned 5, session 0. Single throws if a RecId
            // matches no item or several.
            foreach (var parameterItem in parameter.CrossHireItemCollection)
            {
                crossHire.Items.Single(a => a.RecId == parameterItem.RecId).QuantityReturned += parameterItem.Quantity;
                crossHire.Items.Single(a => a.RecId == parameterItem.RecId).QuantityProcessedThisSession = 0;
            }

            // Runs before Reset because it reads crossHire.OrderNumber, which Reset sets to null.
            UpdateSavedSearchResult();
            Reset();
        }

        public void Reset()
        {
            // Deletes the saved row only when it belongs to this order, so a later Initialise
            // reloads from the updated search result.
            SerializedController data = GetSavedState();

            if (data != null)
            {
                session.DBApp.Delete(data);
            }

            crossHire = null;
        }

        #region "Parameters"

        private List<CrossHireItemCollection> GetCollectionDetails()
        {
            // Each item whose QuantityCollected is positive yields one entry carrying this
            // session's quantity, stamped with the current local time.
            return crossHire.Items.Where(a => a.QuantityCollected > 0).Select(a => new CrossHireItemCollection
            {
                RecId = a.RecId,
                Quantity = a.QuantityProcessedThisSession,
                LastDel = DateTime.Now
            }).ToList();
        }
        #endregion

        #region "After transaction updates"

        private void UpdateSavedSearchResult()
        {
            CrossHireSearchResult searchResult = session.DBData.GetTable<CrossHireSearchResult>().Where(a => a.OrderNumber == crossHire.OrderNumber).SingleOrDefault();

            if (searchResult == null)
            {
                // By this point the transaction has already been sent and finish called.
                throw new ArgumentException("Failed to obtain saved data");
            }

            searchResult.SerializedData = JsonConvert.SerializeObject(crossHire);
            session.DBData.Save(searchResult);
        }
        #endregion
    }
}

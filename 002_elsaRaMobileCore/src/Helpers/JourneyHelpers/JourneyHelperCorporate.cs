/*
 * Fetches one user's journeys for a date from the server when the session is online, saves them to
 * the local database, then returns journeys loaded from that database. Server headers, steps and
 * items are each mapped to local models and saved through session.DBData. PopulateJourney gives a
 * journey its steps, sorted by step number, and each step its items. It then adjusts each step's
 * Complete flag, first from item statuses and then from transactions that CheckTransactionExists
 * finds. OrderJourneys sorts journeys by their minimum item order index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Core.Interfaces;
using Newtonsoft.Json;

namespace elsaRa.Mobile.Core.Helpers.JourneyHelpers
{
    class JourneyHelperCorporate : JourneyHelper
    {
        public JourneyHelperCorporate(ISession session) : base(session)
        {
        }

        /// <summary>
        /// gets a list of journeys for specified date
        /// </summary>
        public override List<Journey> GetJourneys(DateTime date, string username, bool useOfflineDate)
        {
            // When offline, or when the caller asks for offline data, the server is skipped and
            // only the locally stored journeys are returned.
            if (session.Online && !useOfflineDate)
            {
                //get list of journeys
                var jt = new GetJourneyListParameters
                {
                    Date = date,
                    UserName = username,
                    Depot = session.Depot,
                    FilterOnDepot = !session.MobileSystemOptions.DontFilterPODByDepot,
                    UseMultiLanguageItemDescription = session.SystemOptions.UseMultiLanguageItemDescriptions,
                    LanguageId = session.Userlicence.LanguageId
                };

                // The request carries the session's depot, language and options. FilterOnDepot is
                // the inverse of DontFilterPODByDepot, so depot filtering is on unless that option
                // is set.
                var transaction = session.ExecuteTransaction(TransactionType.JourneyRead, jt);

                // If the transaction fails, nothing is deleted or saved, and the journeys already
                // stored locally are returned.
                if (transaction.Success)
                {
                    var jtr = JsonConvert.DeserializeObject<JourneyResult>(transaction.DataString);

                    //delete/update database
                    this.DeleteJourneys(date, username);

                    // Saving follows the deletion above, in the order headers, then steps, then
                    // items.
                    foreach (var jh in jtr.JourneyHeaders)
                    {
                        SaveJourneyInternally(jh);
                    }

                    //save all job steps
                    foreach (var js in jtr.JourneySteps)
                    {
                        SaveJourneyStepInternally(js);
                    }

                    //save all job step items
                    foreach (var ji in jtr.JourneyItems)
                    {
                        SaveJourneyItemInternally(ji);
                    }
                }
            }

            // Both paths end here, so the result always comes from the local database, never
            // straight from the server reply.
            return LoadJourneys(date, username);
        }

        protected void SaveJourneyInternally(JourneyResult.JourneyHeader header)
        {
            // Status is a direct cast of the server's numeric code to Journey.JourneyStatus.
            var journey = new Journey
            {
                Date = header.JourneyDate,
                Number = header.JourneyNumber,
                Description = header.Description,
                Memo = header.Memo,
                Status = (Journey.JourneyStatus)header.Status,
                Username = header.Username
            };

            session.DBData.Save(journey);
        }

        protected void SaveJourneyStepInternally(JourneyResult.JourneyStep step)
        {
            // OrdType comes from both the order type and the item type through GetOrderType.
            // Complete starts as the server's MobileComplete flag, which SetMobileComplete and
            // CheckForPendingCompletionTrans may change on load.
            var o = new JourneyStep
            {
                StepId = step.StepId,
                StepReference = step.StepReference,
                JourneyNumber = step.JourneyNumber,
                StepNumber = step.StepNumber,
                StepDesc = step.StepDescription,
                Postcode = step.PostCode,
                Memo = step.Memo,
                OrdType = GetOrderType(step.OrderType, step.ItemType),
                Reference = step.Reference,
                Complete = step.MobileComplete,
                DelAddr1 = step.DeliveryAddress1,
                DelAddr2 = step.DeliveryAddress2,
                DelAddr3 = step.DeliveryAddress3,
                DelAddr4 = step.DeliveryAddress4,
                ContNo = step.ContNo,
                CRMDelMobNo = step.CRMDelMobNo
            };

            session.DBData.Save(o);
        }

        protected void SaveJourneyItemInternally(JourneyResult.JourneyItem item)
        {
            // RepeatDays and the ordered and delivered quantities go through ConvertToDouble.
            // AllocItems, OHStatus, JrnItemType and ContItemType are direct casts of server codes,
            // and ContItemType reads .Value, so the server must supply it.
            var i = new CommonData.Models.JourneyItem
            {
                StepId = item.StepId,
                StepReference = item.StepReference,
                ItemNo = item.ItemNo,
                ItemDesc = item.ItemDesc,
                ItemDesc2 = item.ItemDesc2,
                ItemDesc3 = item.ItemDesc3,
                Notes = item.Notes,
                OrderIndex = item.RecIndex,
                TargetId = item.TargetId,
                CIRecid = item.CiRecId,
                SubGroup = item.GroupCode,
                RepeatDays = item.RepeatDays.ConvertToDouble(),
                Kit = item.KitFlag,
                AllocItems = (ContItemEnums.AllocItems)item.AllocateItems,
                POPQtyOrd = item.QtyOrdered.ConvertToDouble(),
                POPQtyDel = item.QtyDelivered.ConvertToDouble(),
                POPCIRecid = item.PopCiRecId,
                CICollTime = item.CICollTime,
                CIDelTime = item.CIDelTime,
                Unique = item.Unique,
                OHStatus = (StockItemEnums.CorporateOHStatus)item.OHStatus,
                JrnItemType = (JrnItemEnums.JrnItemType)item.Type,
                JrnItemRecId = item.JourneyItemRecId,
                ParItem = item.ParItem,
                Time = item.Time,
                ItemStatus = item.ItemStatus,
                CICollFixed = item.CICollFixed,
                ContItemType = (ContItemEnums.ContItemType)item.ContItemType.Value,
                ExtXh = item.ExtXh
            };

            session.DBData.Save(i);
        }

        protected override void PopulateJourney(Journey journey)
        {
            // Steps are matched to the journey by JourneyNumber and sorted by StepNumber.
            journey.Steps = session.DBData.GetTable<JourneyStep>().Where(x => x.JourneyNumber == journey.Number)
                        .OrderBy(x => x.StepNumber).ToList();

            foreach (var step in journey.Steps)
            {
                // Items link to a step by StepReference, not StepId. SetMobileComplete runs first,
                // so a transaction found afterwards can still mark a step complete when its item
                // statuses left it incomplete.
                step.Items = session.DBData.GetTable<CommonData.Models.JourneyItem>().Where(x => x.StepReference == step.StepReference).ToList();
                SetMobileComplete(step);
                CheckForPendingCompletionTrans(step);
            }
        }

        private void SetMobileComplete(JourneyStep step)
        {
            // With ConfirmJrnSteps on, a step is complete only when none of its items has
            // ItemStatus 0. For example, items with statuses 1, 0 and 2 leave it incomplete, while
            // 1 and 2 mark it complete. Without the option, the stored flag is kept.
            if (session.MobileSystemOptions.ConfirmJrnSteps)
            {
                //corporate PODs should always not have the "Confirm Job Steps" option enabled
                if (step.OrdType == JourneyEnums.StepTypeEnum.PreOrderDeliver || step.OrdType == JourneyEnums.StepTypeEnum.PreOrderCollect)
                    return;

                // This reloads the step's items by the same StepReference filter, replacing the
                // list PopulateJourney has just set.
                step.Items = session.DBData.GetTable<CommonData.Models.JourneyItem>().Where(x => x.StepReference == step.StepReference).ToList();

                var ignoredItems = step.Items.Where(a => a.StepReference == step.StepReference && a.ItemStatus == 0);
                step.Complete = !ignoredItems.Any();
            }
        }

        public override List<Journey> OrderJourneys(List<Journey> journeys)
        {
            // Ascending order, so the journey whose smallest order index is lowest comes first.
            return journeys.OrderBy(x => x.GetMinOrderIndex(false)).ToList();
        }

        protected override void CheckForPendingCompletionTrans(JourneyStep journeyStep)
        {
            // Steps already complete skip the transaction lookups.
            if (journeyStep.Complete)
                return;

            var pendingPodTrans = session.CheckTransactionExists(TransactionType.OrderPickResultSet, ParameterType.JourneyStepReference,
                                                                 journeyStep.StepReference);

            var pendingCollectPodTrans = session.CheckTransactionExists(TransactionType.OrderReturnResultSet, ParameterType.JourneyStepReference,
                                                                 journeyStep.StepReference);

            // Only pre-order collect and deliver steps get this extra check, which looks up a
            // return result set by booking id (StepId) rather than by step reference.
            var pendingReqTrans = journeyStep.OrdType == JourneyEnums.StepTypeEnum.PreOrderCollect || journeyStep.OrdType == JourneyEnums.StepTypeEnum.PreOrderDeliver ?
                                  session.CheckTransactionExists(TransactionType.OrderReturnResultSet, ParameterType.JourneyBookingId, journeyStep.StepId)
                                  : false;

            // One match from any of the three checks is enough to mark the step complete. The flag
            // is only ever set to true here, never cleared.
            if (pendingPodTrans || pendingCollectPodTrans || pendingReqTrans)
                journeyStep.Complete = true;
        }
    }
}

/*
 * Confirms a journey step by queuing transactions through session.SaveTransaction, most of them
 * built by CreateTransaction with the step's journey number, step id, selected CI recid, step type
 * and depot. ConfirmJourneyStep is the entry point. A step holding any kit item only queues a
 * mobile-only step completion. Otherwise collection and return steps queue in-transit, repeat
 * charge, issue and cost transactions per item, then delivery charges, step completion and, once
 * every step reports complete, header completion. Write-off first check jobs, corporate cross-hire
 * processing, OHR from delivery and off-hire of OHR items follow when their options hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Journeys
{
    public class ConfirmJrnStepController
    {
        public JourneyStep step { get; set; }
        public Journey journey { get; set; }
        public IAppServices session { get; set; }

        /// <summary>
        /// Only stores its arguments; every later method reads step and session from these
        /// properties, so they must be set before ConfirmJourneyStep or CompleteJourneyStep is
        /// called.
        /// </summary>
        public ConfirmJrnStepController(JourneyStep step, IAppServices session, Journey journey)
        {
            this.step = step;
            this.journey = journey;
            this.session = session;
        }

        public void ConfirmJourneyStep()
        {
            // One-based position in step.Items, so only the final item is issued with lastItem
            // true, e.g. with 3 items the flags are false, false, true.
            int counter = 1;

            // A kit step ends here with only the completion transaction; no issue, charge, header
            // completion or off-hire transactions are queued for it.
            if (KitItemOnStep())
            {
                // The step must contain an item whose ParItem is the empty string, or First
                // throws; the same top-level item is used for charges and completion below.
                CompleteJourneyStep(step.Items.First(a => a.ParItem == ""), true);
                return;
            }

            // collection or return so creating jrn items etc
            if (step.OrdType == JourneyEnums.StepTypeEnum.Collection
                || step.OrdType == JourneyEnums.StepTypeEnum.Return
                || step.OrdType == JourneyEnums.StepTypeEnum.Write_Off
                || step.OrdType == JourneyEnums.StepTypeEnum.Transfer)
            {
                //collection if it is a confirm of a new delivery
                if (step.OrdType != JourneyEnums.StepTypeEnum.Write_Off
                    && step.OrdType != JourneyEnums.StepTypeEnum.Repair
                    && step.OrdType != JourneyEnums.StepTypeEnum.Transfer)
                {
                    // journey at this stage is treated as if it were a collection
                    foreach (JourneyItem item in step.Items)
                    {
                        // Per item the queue order is in-transit quantity, repeat charges, issue,
                        // then cost transaction.
                        UpdateQtyInTransit(item);

                        //Only create repeat charges for items on a Delivery Journey
                        if (item.RepeatDays > 0 && step.OrdType == JourneyEnums.StepTypeEnum.Collection)
                        {
                            CreateRepeatCharges(item);
                        }
                        if (counter == step.Items.Count)
                        {
                            IssueItem(item, true);
                        }
                        else
                        {
                            IssueItem(item, false);
                        }
                        CreateCostTranForIssItem(item);
                        counter++;
                    }
                }

                if (step.OrdType != JourneyEnums.StepTypeEnum.Repair)
                {
                    // Delivery charges and their NL transaction are queued once per step against
                    // the top-level item, not once per item.
                    CreateDelCharges(step.Items.First(a => a.ParItem == ""));
                    CreateNLTranForDelCharges(step.Items.First(a => a.ParItem == ""));
                }
            }

            // Step completion is queued before the header check, and CompleteJrnHdr only queues
            // when every step of the journey already reports Complete.
            CompleteJourneyStep(step.Items.First(a => a.ParItem == ""), false);
            CompleteJrnHdr(journey, step.Items.First(a => a.ParItem == ""));

            if (step.OrdType == JourneyEnums.StepTypeEnum.Write_Off && session.SystemOptions.FirstCheckJob)
            {
                // Selects unique items with a SwapTo off-hire status that also are tool
                // allocations, are not new journey items, are not existing contract items, or have
                // ExtXh false.
                Func<JourneyItem, bool> itemCondition = item =>
                    item.Unique &&
                    item.OHStatus == StockItemEnums.CorporateOHStatus.SwapTo &&
                    (item.AllocItems == ContItemEnums.AllocItems.Tools ||
                     item.JrnItemType != JrnItemEnums.JrnItemType.New ||
                     item.ContItemType != ContItemEnums.ContItemType.Existing ||
                     item.ExtXh == false);

                foreach (var i in step.Items.Where(itemCondition))
                {
                    CreateFirstCheckJob(i, step);
                }
            }

            // Reached on every non-kit path; OffHireOHRItems applies its own option and step type
            // checks.
            OffHireOHRItems();
        }

        private void UpdateQtyInTransit(JourneyItem item)
        {
            //normal operation
            CreateTransaction(TransactionType.UpdateQtyInTransit, false, item);
        }

        private void IssueItem(JourneyItem item, bool lastItem)
        {
            CreateTransaction(TransactionType.IssueItem, lastItem, item);
        }

        private void CreateCostTranForIssItem (JourneyItem item)
        {
            CreateTransaction(TransactionType.CreateCostTranForIssItem, false, item);
        }

        private void CreateDelCharges(JourneyItem item)
        {
            CreateTransaction(TransactionType.CreateDelCharges, true, item);
        }

        private void CreateNLTranForDelCharges(JourneyItem item)
        {
            CreateTransaction(TransactionType.CreateNLTranForDelCharges, false, item);
        }

        private void CreateRepeatCharges(JourneyItem item)
        {
            CreateTransaction(TransactionType.CreateRepeatCharges, true, item);
        }

        //Called with the JHrd has changed to complete status
        private void CompleteJrnHdr(Journey journey, JourneyItem item)
        {
            // All is true for an empty Steps list, so a journey with no steps also queues header
            // completion.
            if (journey.Steps.All(x => x.Complete))
            {
                CreateTransaction(TransactionType.CompleteJrnHdr, false, item);
            }
        }

        /// <summary>
        /// A null item is allowed here: CreateTransaction then sends an empty CI recid and no
        /// description.
        /// </summary>
        public void CompleteJourneyStep(JourneyItem item, bool mobileOnly)
        {
            //if corporate then CompleteJourneyStep from CompleteJrnStepMO transaction
            //Complete Journey Step is only called here for Corporate in Journey Scan Manager
            if (mobileOnly && session.IsCorporate)
            {
                CreateTransaction(TransactionType.CompleteJrnStepMO, false, item, item?.StepReference);
            }
            else
            {
                CreateTransaction(TransactionType.CompleteJourneyStep, false, item, item?.StepReference);
            }
            // The New type test is made on the passed item only, after which every item on the
            // step gets the core transaction followed by the local update.
            if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate
                && session.MobileSystemOptions.GoodsInXHireItemsOnJourneys && item != null
                && item.JrnItemType == JrnItemEnums.JrnItemType.New && step.OrdType == JourneyEnums.StepTypeEnum.Contract)
            {
                foreach (var journeystepitem in step.Items)
                {
                    // Core
                    ProcessXHireItem(journeystepitem);

                    // Local
                    ProcessXHireItemLocal(journeystepitem);
                }
            }

            // Needs a corporate session, the OHRWhenDelivering option, a collection step and at
            // least one item with CICollFixed.
            if (session.IsCorporate
                && session.MobileSystemOptions.OHRWhenDelivering
                && step.Items.Any(a => a.CICollFixed) && step.OrdType == JourneyEnums.StepTypeEnum.Collection)
            {
                CreateOHRWhenDelivering();
            }
        }

        /// <summary>
        /// Core. Create the OHR from delivery when a fixed cost is involved.
        /// </summary>
        private void CreateOHRWhenDelivering()
        {
            // Both Depot and DepotTB are set to the logged-in depot.
            var transactionParams = new OhrFromDeliveryParameters
            {
                ContNo = step.ContNo,
                Date = DateTime.Now,
                Depot = session.Depot,
                DepotTB = session.Depot
            };

            var itemsToMove = new List<ItemsToMoveToOhnc>();
            foreach (var item in step.Items.Where(a => a.CICollFixed))
            {
                itemsToMove.Add(new ItemsToMoveToOhnc
                {
                    Depot = session.Depot,
                    Source = OffHireEnums.Source.Journey,
                    ContNo = step.ContNo,
                    CIRecId = item.CIRecid,
                    DeviceId = session.DeviceId,
                    ItemNo = item.ItemNo,
                    Pending = false,
                    Username = session.Userlicence.Username
                });

                // Child items are those whose ParItem equals the fixed-cost item's CIRecid, so
                // each is moved together with its parent.
                foreach (var subitem in step.Items.Where(a => a.ParItem == item.CIRecid))
                {
                    itemsToMove.Add(new ItemsToMoveToOhnc
                    {
                        Depot = session.Depot,
                        Source = OffHireEnums.Source.Journey,
                        ContNo = step.ContNo,
                        CIRecId = subitem.CIRecid,
                        DeviceId = session.DeviceId,
                        ItemNo = subitem.ItemNo,
                        Pending = false,
                        Username = session.Userlicence.Username
                    });
                }
            }         
            transactionParams.ItemsToMoveToOhnc = itemsToMove;

            // The whole parameter object travels as one JSON parameter rather than the typed
            // parameters CreateTransaction adds.
            string strParameters2 = JsonConvert.SerializeObject(transactionParams);

            var transaction = new Transaction(TransactionType.CreateOHRWhenDelivering);
            transaction.Parameters.Add(ParameterType.JSON, strParameters2);

            session.SaveTransaction(transaction);
        }

        /// <summary>
        /// Handles the processing of all the X hire items Core side.
        /// </summary>
        /// <param name="item"></param>
        private void ProcessXHireItem(JourneyItem item)
        {
            // Identifies the journey item by its JrnItemRecId and passes whether it is unique
            // along with user, depot and time.
            string strParameters = JsonConvert.SerializeObject(new XHireJourneyCreateStockItemParameters
            {
                JourneyItemRecId = item.JrnItemRecId,
                DateTimeOfTransaction = DateTime.Now,
                MobileUser = session.Userlicence.Username,
                IsJourneyItemUnique = item.Unique,
                LoggedInDepot = session.Depot
            });

            var transaction = new Transaction(TransactionType.XHireJourneyCreateStockItem);
            transaction.Parameters.Add(ParameterType.JSON, strParameters);
            session.SaveTransaction(transaction);
        }

        /// <summary>
        /// Creates the first check job when a unique item is being returned
        /// </summary>
        /// <param name="item"></param>
        /// <param name="step"></param>
        private void CreateFirstCheckJob(JourneyItem item, JourneyStep step)
        {
            // CurrentDate is today at midnight and CurrentTime a 24-hour "HH:mm" string, e.g.
            // 14:05, taken from a separate DateTime.Now call.
            string strParameters = JsonConvert.SerializeObject(new CreateFirstCheckJobParameters
            {
                CIRecId = item.CIRecid,
                ItemDescription = item.ItemDesc,
                ItemNo = item.ItemNo,
                ItemGrpCode = item.SubGroup,
                MobileUserName = session.Userlicence.Username,
                CurrentDate = DateTime.Now.Date,
                CurrentTime = DateTime.Now.ToString("HH:mm")
            });

            var transaction = new Transaction(TransactionType.CreateFirstCheckJob);
            transaction.Parameters.Add(ParameterType.JSON, strParameters);

            session.SaveTransaction(transaction);
        }

        /// <summary>
        /// Converts local X hire to inspect. This method only needs local but core needs it too to
        /// get the correct RecId back.
        /// </summary>
        /// <param name="stepItem">Item on the journey to process</param>
        private void ProcessXHireItemLocal(JourneyItem stepItem)
        {
            // Expects exactly one stored journey item with this JrnItemRecId; SingleOrDefault
            // throws when more than one matches.
            var item = session.DBData.GetTable<JourneyItem>().Where(a => a.JrnItemRecId == stepItem.JrnItemRecId).SingleOrDefault();
            // The stored item becomes an Existing item with its delivered quantity set equal to
            // its ordered quantity.
            item.JrnItemType = JrnItemEnums.JrnItemType.Existing;
            item.POPQtyDel = item.POPQtyOrd;

            session.DBData.Save(item);

            // Mirrors the delivered quantity on the in-memory step item so later code in this
            // confirmation sees the same value as the database.
            stepItem.POPQtyDel = stepItem.POPQtyOrd;
        }

        /// <summary>
        /// Takes a lot of parameters but all those are needed by legacy BQL for updates but not by Core
        /// </summary>
        /// <param name="transactionType"></param>
        /// <param name="lastItem"></param>
        /// <param name="item"></param>
        /// <param name="stepReference"></param>
        private void CreateTransaction(TransactionType transactionType, bool lastItem, JourneyItem item, string stepReference = "")
        {
            // A null item yields an empty CI recid instead of a null parameter.
            var cIRecid = item != null ? item.CIRecid : string.Empty;

            var transaction = new Transaction(transactionType);
            transaction.Parameters.Add(ParameterType.TransactionId, step.JourneyNumber);
            transaction.Parameters.Add(ParameterType.RecordId, step.StepId);
            transaction.Parameters.Add(ParameterType.SelectedCIRecid, cIRecid);
            transaction.Parameters.Add(ParameterType.StepTypecode, step.OrdType);
            transaction.Parameters.Add(ParameterType.Depot, session.Depot);

            // LastItem is always added, so every transaction carries it whether true or false.
            if (lastItem)
            {
                transaction.Parameters.Add(ParameterType.LastItem, true);
            }
            else
            {
                transaction.Parameters.Add(ParameterType.LastItem, false);
            }

            // The Description parameter is added only for a non-blank reference; the default empty
            // string leaves it out.
            if (!string.IsNullOrWhiteSpace(stepReference))
            {
                transaction.Parameters.Add(ParameterType.Description, stepReference);
            }

            session.SaveTransaction(transaction);
        }

        /// <summary>
        /// True if any item on the step is a kit; an empty item list gives false, and the loop
        /// checks every item without stopping early.
        /// </summary>
        private bool KitItemOnStep()
        {
            bool result = false;

            foreach (var item in step.Items)
            {
                if (item.Kit)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Queued only for Collection (delivery) steps, and only when both confirm and drop-off OHR options are on
        /// for a corporate product.
        /// </summary>
        private void OffHireOHRItems()
        {
            // Off hire of OHN/OHR only for delivery journeys from the same depot where the option to do it on a job is set
            if (session.MobileSystemOptions.ConfirmJrnSteps &&
                step.OrdType ==  JourneyEnums.StepTypeEnum.Collection &&
                session.SystemOptions.CompleteOHROnJourneyDropOff &&
                session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate)
            {
                // ChecksOnly false asks for the off-hire itself for the whole journey number, not
                // just the checks.
                var transactionParams = new OffHireOHRItemsParameters
                {
                    JrnNo = step.JourneyNumber,
                    ChecksOnly = false
                };

                var strParameters = JsonConvert.SerializeObject(transactionParams);

                var transaction = new Transaction(TransactionType.OffHireOHRItems);
                transaction.Parameters.Add(ParameterType.JSON, strParameters);

                session.SaveTransaction(transaction);
            }
        }
    }
}

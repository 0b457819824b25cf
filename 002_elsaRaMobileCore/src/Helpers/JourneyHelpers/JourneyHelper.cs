/*
 * Loads, orders and deletes a user's journeys for a date, together with each journey's steps and
 * items, from the session's local database, and maps order type codes to step types. A static
 * factory picks the corporate or office subclass from the session's settings, and the subclass
 * supplies GetJourneys and OrderJourneys. LoadJourneys reads the matching journeys, fills each one
 * through PopulateJourney, and then passes the list to the subclass for ordering. DeleteJourneys
 * removes items first, then steps, then the journeys. CheckForPendingCompletionTrans marks an
 * unfinished step complete when a completion or AOD transaction is pending for its step id.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Interfaces;
using System.Resources;
using JourneyEnums = elsaRa.Mobile.CommonData.Enums.JourneyEnums;

#endregion

namespace elsaRa.Mobile.Core.Helpers.JourneyHelpers
{
    abstract class JourneyHelper
    {
        #region Private Read-Only Fields

        /// <summary>
        /// Subclasses share this session as their data source, and the factory also casts it to
        /// ISettingsManager to choose the product.
        /// </summary>
        protected readonly ISession session;

        private const string ManualDel = "MDEL";
        /// <summary>
        /// This item order type turns a "MIS" order into ManualCollection instead of
        /// ManualDelivery.
        /// </summary>
        private const string ManualCol = "MCOL";

        #endregion

        public abstract List<Journey> GetJourneys(DateTime date, string username, bool useOfflineDate);

        public abstract List<Journey> OrderJourneys(List<Journey> journeys);

        public static JourneyHelper GetProductSpecificInstance(ISession session)
        {
            // The session must also implement ISettingsManager, or this cast throws
            // InvalidCastException.
            if (((ISettingsManager) session).IsCorporate)
            {
                return new JourneyHelperCorporate(session);
            }

            return new JourneyHelperOffice(session);
        }

        protected JourneyHelper(ISession session)
        {
            this.session = session;
        }

        public Journey LoadJourney(string number)
        {
            // First throws InvalidOperationException when no journey has this number, and with
            // duplicate numbers only the first match is loaded.
            Journey journey = session.DBData.GetTable<Journey>().First(x => x.Number == number);
            PopulateJourney(journey);
            return journey;
        }

        protected void DeleteJourneys(DateTime date, string username)
        {
            // Deletion works from children to parents: each step's items go first, then the
            // journey's steps, then the journeys, so no item or step is left behind for a removed
            // parent.
            foreach (Journey journey in session.DBData.GetTable<Journey>()
                .Where(a => a.Date == date && a.Username == username))
            {
                foreach (JourneyStep journeyStep in session.DBData.GetTable<JourneyStep>()
                    .Where(a => a.JourneyNumber == journey.Number))
                {
                    // The Any check skips DeleteCollection for steps that have no items; the same
                    // guard is applied to steps below.
                    if (session.DBData.GetTable<JourneyItem>().Where(a => a.StepId == journeyStep.StepId).Any())
                    {
                        session.DBData.DeleteCollection(session.DBData.GetTable<JourneyItem>()
                            .Where(a => a.StepId == journeyStep.StepId));
                    }
                }

                if (session.DBData.GetTable<JourneyStep>().Where(a => a.JourneyNumber == journey.Number).Any())
                {
                    session.DBData.DeleteCollection(
                        session.DBData.GetTable<JourneyStep>().Where(a => a.JourneyNumber == journey.Number));
                }
            }

            // All matching journeys are removed in one call once their children are gone, and this
            // call runs even when nothing matched.
            session.DBData.DeleteCollection(session.DBData.GetTable<Journey>().Where(a => a.Date == date && a.Username == username));
        }
        
        protected virtual void CheckForPendingCompletionTrans(JourneyStep journeyStep)
        {
            // A step that is already complete is left unchanged, so this check can set Complete to
            // true but never back to false.
            if (journeyStep.Complete)
            {
                return;
            }

            // Both lookups use the step id as the audit trail id, so a step with id 42 becomes
            // complete if either a Completion or a WorkOrderAOD transaction keyed by 42 is
            // pending.
            bool completionTransPending = session.IsTransactionPending(TransactionType.Completion,
                ParameterType.Int_AuditTrailID, journeyStep.StepId);
            bool aodPerformed = session.IsTransactionPending(TransactionType.WorkOrderAOD,
                ParameterType.Int_AuditTrailID, journeyStep.StepId);

            if (completionTransPending || aodPerformed)
            {
                journeyStep.Complete = true;
            }
        }

        protected List<Journey> LoadJourneys(DateTime date, string username)
        {
            List<Journey> journeys = session.DBData.GetTable<Journey>().Where(x => x.Date == date && x.Username == username).ToList();

            foreach (Journey journey in journeys)
            {
                PopulateJourney(journey); // Populate for ordering later on
            }

            // The ordering receives fully populated journeys, so it can sort on their steps or
            // items, and the list it returns replaces the loaded one.
            journeys = OrderJourneys(journeys);

            return journeys;
        }

        protected virtual void PopulateJourney(Journey journey)
        {
            // Steps are sorted by ascending StepNumber, and each step then runs its own query to
            // fetch its items.
            journey.Steps = session.DBData.GetTable<JourneyStep>().Where(x => x.JourneyNumber == journey.Number).OrderBy(x => x.StepNumber).ToList();

            foreach (JourneyStep step in journey.Steps)
            {
                step.Items = session.DBData.GetTable<JourneyItem>().Where(x => x.StepId == step.StepId).ToList();
            }
        }

        /// <summary>
        /// Rules are checked in order, so an item order type wins over the order type. For example,
        /// "HOP" with "COL" gives OfficeCollection, while "COL" alone falls through to Collection.
        /// Any other order type that names a step type, such as "CollectionToSiteIn", gives that
        /// type; unmatched pairs give Unknown, never an exception.
        /// </summary>
        protected static JourneyEnums.StepTypeEnum GetOrderType(string ordType, string itemOrderType)
        {
            // "HOP" is tested before every other rule, so an office item on a "MIS" order gives
            // OfficeOrder rather than a manual type.
            if (itemOrderType == "HOP")
            {
                switch (ordType)
                {
                    case "PUP":
                        return JourneyEnums.StepTypeEnum.OfficePickup;
                    case "COL":
                        return JourneyEnums.StepTypeEnum.OfficeCollection;
                    case "ONC":
                        return JourneyEnums.StepTypeEnum.OfficeOnCall;
                    case "OFF":
                        return JourneyEnums.StepTypeEnum.OffHire;
                    default:
                        return JourneyEnums.StepTypeEnum.OfficeOrder;
                }
            }

            // A "MIS" order gives ManualDelivery for any item order type other than ManualCol,
            // including null.
            if (ordType == "MIS")
            {
                if (itemOrderType == ManualCol)
                {
                    return JourneyEnums.StepTypeEnum.ManualCollection;
                }

                return JourneyEnums.StepTypeEnum.ManualDelivery;
            }

            if (itemOrderType == "SOP")
            {
                if (ordType == "PUP")
                {
                    return JourneyEnums.StepTypeEnum.SiteOrderPickup;
                }

                return JourneyEnums.StepTypeEnum.SiteOrder;
            }

            if (itemOrderType == "OHR")
            {
                if (ordType == "COL")
                {
                    return JourneyEnums.StepTypeEnum.HaulageCollection;
                }

                return JourneyEnums.StepTypeEnum.HaulageDelivery;
            }

            if (itemOrderType == "WOP")
            {
                return JourneyEnums.StepTypeEnum.WorkshopOrder;
            }

            if (itemOrderType == "DT")
            {
                if (ordType == "DTO")
                {
                    return JourneyEnums.StepTypeEnum.DeliveryToOrder;
                }

                return JourneyEnums.StepTypeEnum.DepotTransfer;
            }

            if (itemOrderType == "WOC")
            {
                if (ordType == "COL")
                {
                    return JourneyEnums.StepTypeEnum.WorkshopCollectionOrder;
                }

                return JourneyEnums.StepTypeEnum.WorkshopDeliveryOrder;
            }

            // The default here is the reverse of the WOC branch: only "DEL" gives the delivery
            // type, and every other order type, "COL" included, gives WorkshopOffHireCollection.
            if (itemOrderType == "WOD")
            {
                if (ordType == "DEL")
                {
                    return JourneyEnums.StepTypeEnum.WorkshopOffHireDelivery;
                }

                return JourneyEnums.StepTypeEnum.WorkshopOffHireCollection;
            }

            // This switch is reached only when the item order type matched none of the codes
            // above.
            switch (ordType)
            {
                case "PUP":
                case "COL":
                    return JourneyEnums.StepTypeEnum.Collection;
                case "DOF":
                case "DEL":
                    return JourneyEnums.StepTypeEnum.Delivery;
                case "MEM":
                    return JourneyEnums.StepTypeEnum.Memo;
                default:
                    // Enum.TryParse also accepts numeric strings, so IsDefined rejects numbers
                    // that have no named member: "999" parses but still gives Unknown, and a null
                    // ordType fails the parse and gives Unknown.
                    return Enum.TryParse(ordType, out JourneyEnums.StepTypeEnum stepType) && Enum.IsDefined(typeof(JourneyEnums.StepTypeEnum), stepType)
                        ? stepType
                        : JourneyEnums.StepTypeEnum.Unknown;
            }
        }
    }
}

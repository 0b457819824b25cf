/*
 * Allocates a stock item to a contract-prep group, after checking stock and due services, and
 * reports every outcome through event delegates rather than return values. Allocate sets the
 * shared controller state, checks stock with AllocationStockChecker, and either warns, requests an
 * override, or calls AreAnyServicesDue before adding the allocation. It may also commit the
 * allocation at once. AreAnyServicesDue reads the state that Allocate stored, so Allocate must run
 * first. Its warning postbacks call Allocate again with both overrides set, which completes the
 * allocation once the user accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Committer;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Common;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using static elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase;
using static elsaRa.Mobile.CommonData.Enums.StockItemEnums;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Builder
{
    public class AllocationBuilder : AllocationBuilderBase
    {
        /// <summary>
        /// Supplies the service-due lookups and is also handed to the stock checker.
        /// </summary>
        private readonly IAllocationBuilderHelper helper;
        /// <summary>
        /// Holds the constructor's delegates object under its derived type, which is what exposes
        /// the service-due callbacks declared in the nested class below.
        /// </summary>
        private readonly RaiseEventDelegates allocationRaiseEventDelegates;

        public AllocationBuilder(
            IAppServices session,
            RaiseEventDelegates raiseEventDelegates,
            IAllocationBuilderHelper helper,
            IHireAllocationTextManager textManager,
            CommitterBase allocationItemsCommitter)
            : base(session, raiseEventDelegates, textManager, allocationItemsCommitter)
        {
            this.helper = helper;
            allocationRaiseEventDelegates = raiseEventDelegates;
        }

        /// <summary>
        /// Always returns true; success, warnings, override requests and service-due prompts are
        /// told apart only by which events fire.
        /// </summary>
        public override bool Allocate(HireAllocationState controllerState, ContractPrepListItem group, StockItem item, double quantity, bool overrideShortage, string bay, bool overrideServiceDue = false, string servicesOverridden = "")
        {
            // Must be stored before anything else, because AreAnyServicesDue and the postback
            // closures it creates read this state.
            state = controllerState;
            var result = string.Empty; 

            // Captures result by reference, so result must be assigned before each call.
            void ShowErrorMessage()
            {
                var title = item.Description + " - " + item.ItemNo;
                raiseEventDelegates.RaiseShowMessage(MessageType.Warning, title, result);
            }

            // Starts as Available, so a skipped stock check (shortage overridden, or a
            // non-corporate session with a non-stock group) goes straight to the service-due
            // check.
            var available = ItemAvailability.Available;

            // Get available
            if (Session.IsCorporate || group.ListItemType == ContractPrepListItemType.Stock)
            {
                if (!overrideShortage)
                {
                    var stockChecker = new AllocationStockChecker(Session, helper);
                    var pendingItems = new List<AllocationStockChecker.PendingItem>();
                    // Flattens the transaction inputs already on every list item and adds the
                    // items added this session, so the checker counts quantities not yet
                    // committed; two inputs of 2 and one added item of 1 for the same item number
                    // all reach the checker.
                    pendingItems.AddRange(state.ListItems.SelectMany(g => g.TransactionInputs, (g, a) => new AllocationStockChecker.PendingItem(a.ItemNo, a.Quantity)));
                    pendingItems.AddRange(state.AddedItems.Select(i => new AllocationStockChecker.PendingItem(i.ItemNo, i.Quantity)));
                    available = stockChecker.CheckStockContract(
                        item.ItemNo,
                        quantity,
                        item.Unique,
                        state.Contract,
                        group.InspRecId,
                        pendingItems,
                        true);
                }
            }
            // None and AdHocShortage both produce the same insufficient-stock warning and allocate
            // nothing.
            if (available == ItemAvailability.None || available == ItemAvailability.AdHocShortage)
            {
                result = textManager.GetInsufficientStock();
                ShowErrorMessage();
            }
            else if (available == ItemAvailability.AlreadyAdded)
            {
                result = textManager.GetItemAlreadyOnContract();
                ShowErrorMessage();
            }
            else if (available == ItemAvailability.Shortage)
            {
                // A plain shortage allocates nothing on this call and only raises an override
                // request carrying the group, item and quantity.
                raiseEventDelegates.RaiseOverrideRequested(new OverrideEventArgs()
                {
                    Group = group,
                    Item = item,
                    Quantity = quantity
                });
            }
            else
            {
                // The override short-circuits the check, so the service-due prompts are not raised
                // again from a postback; when the check returns true nothing is allocated here.
                if (overrideServiceDue || !AreAnyServicesDue(group, item, quantity, bay))
                {
                    ContractPrepTranInput allocation;
                    // Cross-hire groups allocate under the group's own item number and
                    // description, with an empty depot, and pass true in place of
                    // overrideShortage.
                    if (group.XHireItem)
                    {
                        allocation = group.AddAllocation(
                            group.ItemNo,
                            group.Description,
                            string.Empty,
                            quantity,
                            true,
                            state.CurrentContainer,
                            servicesOverridden: servicesOverridden);
                    }
                    else
                    {
                        // The new meter reading is passed only when all four conditions hold; for
                        // example, a metered group whose Meter equals NewMeter uses the plain call
                        // below.
                        if (Session.IsCorporate && Session.MobileSystemOptions.MandatoryMeterReadingAllocation && group.Metered && group.Meter != group.NewMeter)
                        {
                            allocation = group.AddAllocation(
                                item.ItemNo,
                                item.Description,
                                item.Depot,
                                quantity,
                                overrideShortage,
                                state.CurrentContainer,
                                group.Metered,
                                group.NewMeter,
                                servicesOverridden: servicesOverridden);
                        }
                        else
                        {
                            allocation = group.AddAllocation(
                                item.ItemNo,
                                item.Description,
                                item.Depot,
                                quantity,
                                overrideShortage,
                                state.CurrentContainer,
                                servicesOverridden: servicesOverridden);
                        }
                    }

                    // Runs only when an allocation was actually added.
                    raiseEventDelegates.SetSelectedGroup(group);

                    // With live allocations on, each allocation is committed as soon as it is
                    // made, together with the bay.
                    if (Session.MobileSystemOptions.LiveAllocations)
                    {
                        allocationItemsCommitter.CommitChange(state, group, allocation, true, bay);
                    }
                }
            }

            // Raised on every path, including the warning and override branches.
            raiseEventDelegates.RaiseItemUpdated(group);
            return true;
        }

        /// <summary>
        /// True means an event was raised that takes over, so the caller must not allocate; false
        /// means allocation can proceed.
        /// </summary>
        public bool AreAnyServicesDue(ContractPrepListItem group, StockItem item, double quantity, string bay)
        {
            // Because && binds tighter than ||, this reads as (office with validation off) or
            // (corporate with the corporate option off, alternate service types off, or offline);
            // a corporate session that is offline therefore returns false.
            if (!Session.MobileSystemOptions.ValidateServiceDueAllocations && Session.IsOffice || Session.IsCorporate &&
                (!Session.MobileSystemOptions.ValidateServiceDueAllocationsCorp
                 || !Session.SystemOptions.AlternateServiceTypes
                 || !Session.Online))
            {
                return false;
            }

            if (Session.IsOffice)
            {
                var servicesDue = helper.GetItemServicesDue(item.ItemNo, state.Contract.ContNo).ToList();
                if (!servicesDue.Any())
                {
                    return false;
                }

                // Overdue services are tested first and get no postback, so an item that is both
                // overdue and in its warning period only raises the book-into-service event.
                var servicesAlreadyDue = servicesDue.Where(a => a.ServiceDue < DateTime.Now).ToList();
                if (servicesAlreadyDue.Any())
                {
                    var serviceNames = servicesAlreadyDue.ToList().Select(a => a.Name).ToArray();
                    allocationRaiseEventDelegates.RaiseBookIntoService(new AllocationItemServiceNeededEventArgs(item.ItemNo, serviceNames));
                    return true;
                }

                // Services inside their warning period raise a warning whose postback re-runs
                // Allocate with both overrides true and then rebuilds the summary items.
                var servicesDueSoon = servicesDue.Where(a => a.WarningPeriodStarts < DateTime.Now).ToList();
                if (servicesDueSoon.Any())
                {
                    var serviceNames = servicesDueSoon.ToList().Select(a => a.Name).ToArray();
                    var postBack = new ServiceDueWarningAllocationPostBack(() =>
                    {
                        Allocate(state, group, item, quantity, true, bay, true);
                        state.SummaryItems = ContractPrepListItem.CreateSummaryItems(state.ListItems, textManager);
                    });
                    // The days count uses dates only, so a service due tomorrow gives 1 whatever
                    // the time; the Select is deferred and runs only when the consumer enumerates
                    // it.
                    var messageComponents = servicesDueSoon.ToList().Select(a =>
                        new AllocationItemServiceWarningEventArgs.MessageComponent()
                        {
                            Name = a.Name,
                            DaysTillDue = (a.ServiceDue.Date - DateTime.Now.Date).Days
                        });
                    allocationRaiseEventDelegates.RaiseProcessServiceWarnings(
                        new AllocationItemServiceWarningEventArgs(item.ItemNo, serviceNames, messageComponents, postBack));
                    return true;
                }
            }
            // corp
            else if (group.ElsaRaGroupType == ElsaRaGroupType.General || group.ElsaRaGroupType == ElsaRaGroupType.Hire)
            {
                // Only General and Hire groups are checked on the corporate path; other group
                // types fall through to false.
                var servicesDue =
                    helper.GetItemServicesDueCorp(item.ItemNo, state.Contract.ContNo, true, false, false, group.InspRecId);
                if (servicesDue.Any())
                {
                    // Only the first result decides whether a single message or the full list is
                    // raised.
                    var result = servicesDue.First();
                    // A message-only warning with text gets a postback that passes that result's
                    // overridden-services note into the allocation.
                    if (!string.IsNullOrWhiteSpace(result?.WarningMessage) && result.MessageOnly)
                    {
                        var postBack = new ServiceDueWarningAllocationPostBack(() =>
                        {
                            Allocate(state, group, item, quantity, true, bay, true, result.ServicesOverriddenForNote);
                            state.SummaryItems = ContractPrepListItem.CreateSummaryItems(state.ListItems, textManager);
                        });
                        allocationRaiseEventDelegates.RaiseServiceDueWarning(
                            new AllocationItemServiceDueWarningEventArgs(
                                result.WarningMessage, postBack, null, string.Empty, string.Empty, ServiceDueEnums.ScreenServiceDueFrom.Allocations));
                        return true;
                    }
                    // Without text and not message-only, group, item and bay are attached to every
                    // result before the whole list is raised.
                    if (string.IsNullOrWhiteSpace(result?.WarningMessage) && !result.MessageOnly && servicesDue.Count > 0)
                    {
                        foreach (var add in servicesDue)
                        {
                            add.AllocGroup = group;
                            add.StkItem = item;
                            add.Bay = bay;
                        }
                        allocationRaiseEventDelegates.RaiseCountryLevelServiceDueWarning(new AllocationItemServiceDueWarningEventArgs(string.Empty, null, servicesDue, item.ItemNo, item.Description, ServiceDueEnums.ScreenServiceDueFrom.Allocations));
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            // Also reached when the first corporate result has text but is not message-only, or is
            // message-only without text, so the allocation goes ahead.
            return false;
        }

        /// <summary>
        /// Extends the base delegates with the service-due callbacks; they are settable properties
        /// that the owner assigns before the builder raises them.
        /// </summary>
        public class RaiseEventDelegates : RaiseEventDelegatesBase
        {
            public Action<AllocationItemServiceNeededEventArgs> RaiseBookIntoService { get; set; }
            public Action<AllocationItemServiceWarningEventArgs> RaiseProcessServiceWarnings { get; set; }
            public Action<AllocationItemServiceDueWarningEventArgs> RaiseServiceDueWarning { get; set; }
            public Action<AllocationItemServiceDueWarningEventArgs> RaiseCountryLevelServiceDueWarning { get; set; }
            public Action<AllocationItemServiceDueWarningEventArgs> RaiseBookCountryLevelIntoService { get; set; }
        }
    }
}

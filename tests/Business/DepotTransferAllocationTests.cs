/*
 * Drives the depot transfer allocation classes directly, with a FakeAppServices session in place
 * of the server and a service-due helper that returns nothing. Each test builds a transfer around
 * one group line, fills the controller's State, calls one method and checks the returned
 * validation, the raised event or the quantities left on the group line. The search and live
 * refresh tests read the session's scripted answers and its record of executed transactions. The
 * allocation tests script no answers at all.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AllocateItemToGroup;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using Xunit;

namespace elsaRa.Mobile.Tests.Business
{
    /// <summary>
    /// Allocating stock to a depot transfer: finding the transfer, the quantity rules of a group
    /// line, and the automatic allocation of a scanned item.
    /// </summary>
    public class DepotTransferAllocationTests
    {
        /// <summary>
        /// Answers both service-due queries with an empty list, so the controllers under test are
        /// given no services due for any item.
        /// </summary>
        private class NoServicesDue : IServiceDueHelper
        {
            public IEnumerable<elsaRa.Mobile.AppBusinessServices.Models.StockItemServiceDue> GetItemServicesDue(string itemNo, string contNo)
                => new List<elsaRa.Mobile.AppBusinessServices.Models.StockItemServiceDue>();

            public List<ServiceDueSearchResult> GetItemServicesDueCorp(string itemNo, string contNo, bool fromContract, bool fromSale,
                bool fromDepotTransfer, string groupRecID, ServiceDueEnums.ServiceDueDepotTransferDirection dTDirection)
                => new List<ServiceDueSearchResult>();
        }

        /// <summary>
        /// Builds transfer T1/DT1 holding the given group lines, with AddedItems set to an empty
        /// list rather than left null.
        /// </summary>
        private static DepotTransfer Transfer(params DepotTransferItem[] groups)
        {
            return new DepotTransfer { RecId = "T1", TransNo = "DT1", DepotTransferGroups = new List<DepotTransferItem>(groups), AddedItems = new List<DepotTransferItem>() };
        }

        [Fact]
        public void Search_OnlineReadsTheServersTransfersAndAFailureGivesNone()
        {
            var session = new FakeAppServices { Online = true };
            // Scripts the server's reply to a depot transfer search as one result, which the
            // helper should hand back as the single transfer found.
            session.Answer(TransactionType.SearchForDepotTransfer, new[] { new DepotTransferSearchResult { TransNo = "DT1", DepotFrom = "D1" } });
            var helper = new DepotTransferAllocationSearchHelperBase(session);

            var found = helper.SearchForDepotTransfers("DT", "D1");

            Assert.Equal("DT1", Assert.Single(found).TransNo);
            // With the scripted answer cleared, the search transaction gets no reply, and the
            // helper must then return an empty list rather than throw.
            session.Answers.Clear();
            Assert.Empty(helper.SearchForDepotTransfers("DT", "D1"));
        }

        [Fact]
        public void LiveRefresh_AFailedPollDoesNotEndTheRefresh()
        {
            var session = new FakeAppServices { Online = true };
            session.MobileSystemOptions.LiveDepotTransferRefreshRate = 1;
            var controller = new AllocationControllerLive(session, new NoServicesDue());
            controller.State.DepotTransfer = Transfer(new DepotTransferItem { RecId = "G1", ItemNo = "GRP", Quantity = 1 });
            var checks = 0;

            // The stop check counts its calls and only says stop on the third (1 > 2 and 2 > 2 are
            // false, 3 > 2 is true), so two polls run. No header answer is scripted, so each poll
            // fails, and two header transactions prove the first failure did not end the loop.
            controller.RefreshWorker(() => ++checks > 2);

            Assert.Equal(2, session.Executed.Count(e => e.Type == TransactionType.DepotTransferGetHeader));
        }

        [Fact]
        public void GroupLine_RefusesAZeroQuantityAndMoreThanIsLeft()
        {
            var controller = new AllocateItemToGroupController(new FakeAppServices(), new NoServicesDue());
            // Group G1 wants 5 and has 3 allocated, so 2 are left: 0 is refused as zero, 3 is more
            // than the 2 left, and 2 fits exactly.
            var group = new DepotTransferItem { RecId = "G1", ItemNo = "GRP", Quantity = 5, QuantityAllocated = 3 };
            controller.State.GroupItem = group;
            controller.State.DepotTransfer = Transfer(group);

            controller.State.ItemToAllocate = new DepotTransferItem { ItemNo = "A1", Quantity = 0 };
            // Both flags are passed as true in every call, so only the quantity changes between
            // the three checks.
            Assert.Equal(AllocateItemToGroupController.ItemValidation.ZeroQuantity, controller.ValidateAllocationItem(true, true));

            controller.State.ItemToAllocate.Quantity = 3;
            Assert.Equal(AllocateItemToGroupController.ItemValidation.QuantityTooHigh, controller.ValidateAllocationItem(true, true));

            controller.State.ItemToAllocate.Quantity = 2;
            Assert.Equal(AllocateItemToGroupController.ItemValidation.Valid, controller.ValidateAllocationItem(true, true));
        }

        [Fact]
        public void AutoAllocate_AnItemWithoutAGroupLineIsReported()
        {
            var controller = new AllocationControllerStandard(new FakeAppServices(), new NoServicesDue());
            controller.State.DepotTransfer = Transfer(new DepotTransferItem { RecId = "G1", ItemNo = "GRP", Quantity = 1 });
            var results = new List<AutoAllocationResult>();
            // Collects each validation result the controller raises, so the test can prove exactly
            // one was raised.
            controller.AutoAllocationValidation += (s, e) => results.Add(e.Result);

            // The item's sub-group OTHER matches no group line (the only one is GRP), so
            // allocation stops with NoGroupForThisItem.
            controller.AutoAllocate(new StockItemSearchResult { ItemNo = "A1", SubGroup = "OTHER", Unique = 1 }, true, true);

            Assert.Equal(AutoAllocationResult.NoGroupForThisItem, Assert.Single(results));
        }

        [Fact]
        public void AutoAllocate_AUniqueItemGoesToItsSubGroupLineAndANonUniqueOneAsksForAQuantity()
        {
            var controller = new AllocationControllerStandard(new FakeAppServices(), new NoServicesDue());
            var group = new DepotTransferItem { RecId = "G1", ItemNo = "GRP", Quantity = 2 };
            controller.State.DepotTransfer = Transfer(group);
            var quantityAsked = 0;
            controller.NonUniqueQuantityRequired += (s, e) => quantityAsked++;

            // A non-unique item (Unique 0) cannot be allocated without a count: the controller
            // raises NonUniqueQuantityRequired once and leaves the group's NewDepotTransferItems
            // null.
            controller.AutoAllocate(new StockItemSearchResult { ItemNo = "BULK", SubGroup = "GRP", Unique = 0 }, true, true);
            Assert.Equal(1, quantityAsked);
            Assert.Null(group.NewDepotTransferItems);

            // A unique item with SubGroup GRP lands on group line G1 as one unit. It is recorded
            // as allocated from G1, and the group's 2 become 1 allocated and 1 left.
            controller.AutoAllocate(new StockItemSearchResult { ItemNo = "A1", SubGroup = "GRP", Unique = 1 }, true, true);

            var allocated = Assert.Single(group.NewDepotTransferItems);
            Assert.Equal("A1", allocated.ItemNo);
            Assert.Equal("G1", allocated.RecIdOfItemAllocatedFrom);
            Assert.Equal(1, group.QuantityAllocated);
            Assert.Equal(1, group.QuantityLeftToAllocate);
        }
    }
}

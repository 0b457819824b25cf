/*
 * Checks the package group and stock take rules on their controllers instead of through taps. Each
 * test opens the screen through the signed-in base class, then builds its own controller on the
 * same session and calls it directly. Results are read from the controller's state, the messages
 * it raises and the session's data store.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeControllers;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Stock;
using elsaRa.Mobile.Core.Stock.StockTake;
using elsaRa.Mobile.Tests.Droid.Time;
using elsaRa.Mobile.Tests.Server;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Stock
{
    /// <summary>
    /// The rules under the package groups and stock take screens, on their controllers after a real
    /// login as SMITH against the server stand-in.
    /// </summary>
    public class StockRulesTests : SignedInShell
    {
        public StockRulesTests(ServerStandIn server) : base(server)
        {
        }

        [Fact]
        public void PackageGroupsRefuseABlankOrExistingGroupAndAnItemAlreadyInTheGroupAndBackStepsOneLevel()
        {
            Open("elsaRa.Mobile.UI.Droid.Stock.PackageGroups.PackageGroupsActivity");
            // A separate controller on the session lets the test drive the rules without widgets;
            // messages are collected only after Initialize, so any raised during Initialize are
            // not recorded.
            var controller = new PackageGroupsController(Session);
            controller.Initialize();
            var messages = new List<string>();
            controller.ShowMessage += (sender, e) => messages.Add(e.Message);

            // Mode 0 creates a group, and a blank name is refused.
            controller.SetMode(0);
            controller.State.NewGroup = string.Empty;
            controller.SaveNewGroup();
            Assert.Equal("Group is required.", messages.Last());

            // Mode 1 edits a group: an item already in it is refused and the state stays on item
            // search.
            controller.SetMode(1);
            controller.SearchForPackageGroup("PG1");
            controller.SearchForItem("GEN001");
            Assert.Equal("The item is already in the group.", messages.Last());
            Assert.Equal(PackageGroupsFormState.StateEnum.SearchForItem, controller.State.State);

            controller.SearchForItem("CMP100");
            Assert.Equal(PackageGroupsFormState.StateEnum.EditItem, controller.State.State);
            // The first two calls step back a level and return false; the third returns true.
            Assert.False(controller.RevertState());
            Assert.Equal(PackageGroupsFormState.StateEnum.SearchForItem, controller.State.State);
            Assert.False(controller.RevertState());
            Assert.True(controller.RevertState());

            controller.SetMode(0);
            // An existing group name is refused and the form stays on new group.
            controller.State.NewGroup = "PG1";
            controller.SaveNewGroup();
            Assert.Equal("Group already exists.", messages.Last());
            Assert.Equal(PackageGroupsFormState.StateEnum.NewGroup, controller.State.State);
        }

        [Fact]
        public void FailedCompositionDownloadKeepsTheStoredCompositions()
        {
            Open("elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.SubGroupSearch.ComposedSubGroupSearchActivity");
            // Stores one composition locally before the download is tried.
            Session.DBData.Flush(new[] { new StockComposition { ItemNo = "GEN1-001", UnderLyingItemNo = "ENG20", Qty = 1 } });

            StockCompositionHelper.DownloadStockCompositions(Session);

            Assert.True(StockCompositionHelper.IsItemAComponentInAComposedItem("ENG20", Session));
        }

        [Fact]
        public void StockTakeFindsItemsByBarcodeOrNumberAndACancelledCountLeavesTheItemUncounted()
        {
            var controller = OpenStockTakeWithItems();

            // An unknown code gives null, while the lower-case number still finds the item.
            Assert.Null(controller.GetItemFromBarcodeOrNumber("XYZ"));
            var item = controller.GetItemFromBarcodeOrNumber("gen001");
            Assert.Equal("GEN001", item.ItemNo);

            // One entry in each parallel list, with blank text values and a count of 3.
            controller.UpdateItem(item.Key, new List<string> { string.Empty }, new List<string> { string.Empty }, new List<double> { 3 });
            Assert.Equal(3, item.TotalCount);
            // Other items are still uncounted, so the take is not complete.
            Assert.False(controller.PrepareSave().AreAllItemsCounted);

            // Cancelling clears both the counted flag and the total.
            controller.CancelCount(item);
            Assert.False(item.Counted);
            Assert.Equal(0, item.TotalCount);

            // After the uncounted items are counted, every item reports as counted.
            controller.CountUncountedItems();
            Assert.True(controller.PrepareSave().AreAllItemsCounted);
        }

        [Fact]
        public void StockTakeItemsStayOnTheDeviceWhenTheServerCannotBeReached()
        {
            var controller = OpenStockTakeWithItems();
            // The count is taken first; the nonzero check stops the later equality passing on an
            // empty list.
            var count = controller.State.Items.Count;

            // Points the web service at an endpoint the test expects to be unreachable before
            // reloading.
            Session.WebService.Url = "http://127.0.0.1:1/elsaRaWebService.asmx";
            controller.LoadItems();

            Assert.NotEqual(0, count);
            Assert.Equal(count, controller.State.Items.Count);
        }

        private StockTakeControllerCorporate OpenStockTakeWithItems()
        {
            // Items are loaded only after the depot list is fetched and the current depot is
            // chosen; each test gets a freshly loaded controller.
            Open("elsaRa.Mobile.UI.Droid.Stock.StockTake.StockTakeActivity");
            var controller = new StockTakeControllerCorporate(Session, new StockTakeHelper(Session), new StockTakeTextManager());
            controller.Initialize();
            controller.GetDepotList();
            controller.SetDepot(controller.CurrentDepotId);
            controller.LoadItems();
            return controller;
        }
    }
}

/*
 * Covers ContractPrepListItem's picking bookkeeping. AddAllocation adds a local transaction input.
 * SetQuantities then reconciles those inputs with the server's total and picked quantities under a
 * record id. CreateSummaryItems merges lines into one per item. Results are read back through
 * TransactionInputs, QuantityProcessed, QuantityRemaining, FullyProcessed and
 * TotalQuantityToProcess.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Models;
using Xunit;

namespace elsaRa.Mobile.Tests.CommonData
{
    /// <summary>
    /// The picking quantities of a contract preparation line (hire packing / allocation).
    /// </summary>
    public class ContractPrepListItemTests
    {
        private static ContractPrepListItem ItemToPick(string itemNo)
        {
            // Only ItemToPick lines are used for the live allocation cases; SubGroup and NotShown
            // lines are built inline.
            return new ContractPrepListItem { ItemNo = itemNo, ListItemType = ContractPrepListItemType.ItemToPick };
        }

        [Fact]
        public void LiveAllocation_AddsTheServersExtraPickedQuantityAsAnAlreadyPickedInput()
        {
            var item = ItemToPick("10201");
            item.AddAllocation("10201", "Bulk", "DEP1", 3, false, string.Empty).Recid = "R1";

            // The server has picked 5 of 10 against a local input of 3. The extra 5 - 3 = 2 is
            // added as a second input under R2, marked AlreadyPicked, leaving 5 processed and 10 -
            // 5 = 5 remaining.
            item.SetQuantities(10, 5, "R2");

            Assert.Equal(2, item.TransactionInputs.Count);
            var added = item.TransactionInputs[1];
            Assert.Equal(2, added.Quantity);
            Assert.Equal("R2", added.Recid);
            Assert.True(added.AlreadyPicked);
            Assert.Equal(5, item.QuantityProcessed);
            Assert.Equal(5, item.QuantityRemaining);
        }

        [Fact]
        public void LiveAllocation_CollapsesLocalInputsWhenTheServerHasPickedLess()
        {
            var item = ItemToPick("10201");
            // The local inputs total 4 + 2 = 6, more than the server's 3. They collapse into a
            // single input of 3, and the line is not fully processed.
            item.AddAllocation("10201", "Bulk", "DEP1", 4, false, string.Empty).Recid = "R1";
            item.AddAllocation("10201", "Bulk", "DEP1", 2, false, string.Empty).Recid = "R2";

            item.SetQuantities(10, 3, "R3");

            Assert.Single(item.TransactionInputs);
            Assert.Equal(3, item.TransactionInputs[0].Quantity);
            Assert.False(item.FullyProcessed);
        }

        [Fact]
        public void LiveAllocation_CollapsesLocalInputsWithoutRecidsWhenTheServerHasPickedLess()
        {
            var item = ItemToPick("10201");
            // The same case with no record ids on the local inputs still collapses to one input,
            // with 3 processed.
            item.AddAllocation("10201", "Bulk", "DEP1", 4, false, string.Empty);
            item.AddAllocation("10201", "Bulk", "DEP1", 2, false, string.Empty);

            item.SetQuantities(10, 3, "R3");

            Assert.Single(item.TransactionInputs);
            Assert.Equal(3, item.QuantityProcessed);
        }

        [Fact]
        public void SubGroup_TotalIsTheOutstandingQuantityPlusWhatWasProcessedLocally()
        {
            var group = new ContractPrepListItem { ItemNo = "GRP", ListItemType = ContractPrepListItemType.SubGroup };
            // A local allocation of 2 made before SetQuantities(4, 0, ...) raises the group's
            // total to 4 + 2 = 6.
            group.AddAllocation("10101", "Unique", "DEP1", 2, false, string.Empty);

            group.SetQuantities(4, 0, "R1");

            Assert.Equal(6, group.TotalQuantityToProcess);
        }

        [Fact]
        public void SummaryItems_MergeLinesOfTheSameItemAndDropOtherTypes()
        {
            var first = ItemToPick("B");
            first.SetQuantities(2, 0, "R1", false);
            var second = ItemToPick("B");
            second.SetQuantities(3, 0, "R2", false);
            second.AddAllocation("B", "Bulk B", "DEP1", 1, false, string.Empty);
            var other = ItemToPick("A");
            other.SetQuantities(1, 0, "R3", false);
            // NotShown lines do not appear in the summary.
            var hidden = new ContractPrepListItem { ItemNo = "C", ListItemType = ContractPrepListItemType.NotShown };

            // A comes before B even though B is first in the input. The two B lines merge into a
            // total of 2 + 3 = 5, with 1 processed from the second line's allocation.
            List<ContractPrepListItem> summary = ContractPrepListItem.CreateSummaryItems(new[] { first, second, other, hidden }, null);

            Assert.Equal(new[] { "A", "B" }, summary.Select(s => s.ItemNo).ToArray());
            Assert.Equal(5, summary[1].TotalQuantityToProcess);
            Assert.Equal(1, summary[1].QuantityProcessed);
        }
    }
}

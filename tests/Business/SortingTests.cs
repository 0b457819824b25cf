/*
 * Tests AccessoryModelListSorter, which orders lines linked through ContItemRecId and
 * ParentContItemRecId. Tests SortingHelper.SortByProperty, which sorts top-level rows by a key
 * selector picked by name and places children after their parent. The private Line is the smallest
 * IAccessoryModel, and a null parent id marks a top-level line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using Xunit;

namespace elsaRa.Mobile.Tests.Business
{
    /// <summary>
    /// The orderings the item lists rest on: accessories under their parent items, and the
    /// chosen sort applied to top-level rows only.
    /// </summary>
    public class SortingTests
    {
        private class Line : IAccessoryModel
        {
            public Line(string itemNo, string recId, string parent = null)
            {
                ItemNo = itemNo;
                ContItemRecId = recId;
                ParentContItemRecId = parent;
            }

            public string ContItemRecId { get; set; }
            public string ParentContItemRecId { get; set; }
            public string ItemNo { get; set; }
        }

        [Fact]
        public void Accessories_FollowTheirParentAtEveryLevelSortedByItemNo()
        {
            // The input is shuffled and nested two levels deep: B-ACC1-SUB hangs under B-ACC1
            // (record 3), which hangs under B (record 2).
            var lines = new List<Line>
            {
                new Line("B-ACC2", "4", "2"),
                new Line("B", "2"),
                new Line("A", "1"),
                new Line("B-ACC1", "3", "2"),
                new Line("B-ACC1-SUB", "5", "3"),
            };

            var sorted = new AccessoryModelListSorter<Line>(lines).Sort();

            // Each parent is followed by its whole subtree before the next sibling, and siblings
            // go by ItemNo, so B-ACC1 and its child come before B-ACC2.
            Assert.Equal(new[] { "A", "B", "B-ACC1", "B-ACC1-SUB", "B-ACC2" }, sorted.Select(a => a.ItemNo));
        }

        [Fact]
        public void Accessories_WhoseParentIsMissingAreKeptAsTopLevelRows()
        {
            // Parent 99 does not exist, so ORPHAN goes among the top-level rows and sorts before Z
            // by ItemNo.
            var lines = new List<Line> { new Line("Z", "1"), new Line("ORPHAN", "2", "99") };

            var sorted = new AccessoryModelListSorter<Line>(lines).Sort();

            Assert.Equal(new[] { "ORPHAN", "Z" }, sorted.Select(a => a.ItemNo));
        }

        [Fact]
        public void Accessories_ANullLineIsRefused()
        {
            // The failure is a NullReferenceException, not an ArgumentNullException.
            Assert.Throws<NullReferenceException>(() => new AccessoryModelListSorter<Line>(new List<Line> { null }).Sort());
        }

        [Fact]
        public void SortByProperty_SortsTopLevelRowsAndKeepsChildrenBelowTheirParent()
        {
            var lines = new List<Line>
            {
                new Line("C", "1"),
                new Line("C-CHILD-2", "3", "1"),
                new Line("A", "2"),
                new Line("C-CHILD-1", "4", "1"),
                new Line("LOST", "5", "77"),
            };
            // The name Item picks this selector; the last two arguments of SortByProperty give
            // each row's parent id and own id.
            var sorts = new Dictionary<string, Func<Line, object>> { ["Item"] = a => a.ItemNo };

            var sorted = SortingHelper.SortByProperty(lines, sorts, "Item", a => a.ParentContItemRecId, a => a.ContItemRecId);

            // Children keep their input order; a row whose parent is absent is dropped.
            Assert.Equal(new[] { "A", "C", "C-CHILD-2", "C-CHILD-1" }, sorted.Select(a => a.ItemNo));
        }

        [Fact]
        public void SortByProperty_WithoutKeySelectorsThrows()
        {
            var lines = new List<Line> { new Line("A", "1") };

            // An empty selector dictionary, with a null sort name and a null parent selector, ends
            // in InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() =>
                SortingHelper.SortByProperty(lines, new Dictionary<string, Func<Line, object>>(), null, null, a => a.ContItemRecId));
        }
    }
}

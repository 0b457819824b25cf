/*
 * Spreads grouped off-hire totals for OK, damaged and lost quantities across a list of contract
 * items in list order. For each item, the gap between QuantityOnSite and Quantity is filled from
 * each pool in turn until that pool runs out. Each allocation is added to both the transaction and
 * the running quantity fields. The totals are copied into locals, so the GroupedQuantities object
 * passed in is left unchanged. The second overload also hands each item to a live off-hire
 * callback once its allocation is done.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.GroupedNonUnique
{
    public static class GroupedNonUniqueOffHireHelper
    {
        public static void ProcessGroupedNonUniqueItems(ContractOffHireItem firstItem, List<ContractOffHireItem> availableItems, GroupedQuantities groupedQuantities)
        {
            var totalQuantityOk = groupedQuantities.TotalQuantityOK;
            var totalQuantityLost = groupedQuantities.TotalQuantityLost;
            var totalQuantityDamaged = groupedQuantities.TotalQuantityDamaged;

            // Items earlier in the list are served first, so a later item may get nothing once a
            // pool reaches zero.
            foreach (var item in availableItems)
            {
                HandleQuantityOK(item, ref totalQuantityOk);

                HandleQuantityDamaged(item, ref totalQuantityDamaged);

                HandleQuantityLost(item, ref totalQuantityLost);
            }
        }

        public static void ProcessGroupedNonUniqueItems(
            ContractOffHireItem firstItem,
            List<ContractOffHireItem> availableItems,
            GroupedQuantities groupedQuantities,
            Action<ContractOffHireItem, Action<int>> liveOffHire)
        {
            var totalQuantityOk = groupedQuantities.TotalQuantityOK;
            var totalQuantityLost = groupedQuantities.TotalQuantityLost;
            var totalQuantityDamaged = groupedQuantities.TotalQuantityDamaged;

            foreach (var item in availableItems)
            {
                HandleQuantityOK(item, ref totalQuantityOk);

                HandleQuantityDamaged(item, ref totalQuantityDamaged);

                HandleQuantityLost(item, ref totalQuantityLost);

                // Called after all three pools have been applied to this item, with no completion
                // callback.
                liveOffHire(item, null);
            }
        }

        /// <summary>
        /// Example: 5 OK spread over items with gaps 3 and 4 gives the first item 3, leaving 2, and
        /// the second item 2, leaving 0.
        /// </summary>
        private static void HandleQuantityOK(ContractOffHireItem item, ref double totalQuantityOk)
        {
            // Items with nothing outstanding on site are skipped, as are all items once the pool
            // is empty.
            if (item.Quantity == item.QuantityOnSite) return;
            if (totalQuantityOk == 0) return;

            // Quantity is not changed here, so the damaged and lost handlers measure the same gap
            // again for this item.
            var offHireQuantity = item.QuantityOnSite - item.Quantity;
            if (offHireQuantity <= totalQuantityOk)
            {
                item.TransactionQuantityOK += offHireQuantity;
                item.QuantityOK += offHireQuantity;
                totalQuantityOk = totalQuantityOk - offHireQuantity;
            }
            else
            {
                // A pool smaller than the gap is used up in full on this item.
                item.TransactionQuantityOK += totalQuantityOk;
                item.QuantityOK += totalQuantityOk;
                totalQuantityOk = 0;
            }
        }

        private static void HandleQuantityDamaged(ContractOffHireItem item, ref double totalQuantityDamaged)
        {
            if (item.Quantity == item.QuantityOnSite) return;
            if (totalQuantityDamaged == 0) return;

            var offHireQuantity = item.QuantityOnSite - item.Quantity;
            if (offHireQuantity <= totalQuantityDamaged)
            {
                item.TransactionQuantityDamaged += offHireQuantity;
                item.QuantityDamaged += offHireQuantity;
                totalQuantityDamaged = totalQuantityDamaged - offHireQuantity;
            }
            else
            {
                item.TransactionQuantityDamaged += totalQuantityDamaged;
                item.QuantityDamaged += totalQuantityDamaged;
                totalQuantityDamaged = 0;
            }
        }

        private static void HandleQuantityLost(ContractOffHireItem item, ref double totalQuantityLost)
        {
            if (item.Quantity == item.QuantityOnSite) return;
            if (totalQuantityLost == 0) return;

            var offHireQuantity = item.QuantityOnSite - item.Quantity;
            if (offHireQuantity <= totalQuantityLost)
            {
                item.TransactionQuantityLost += offHireQuantity;
                item.QuantityLost += offHireQuantity;
                totalQuantityLost = totalQuantityLost - offHireQuantity;
            }
            else
            {
                item.TransactionQuantityLost += totalQuantityLost;
                item.QuantityLost += totalQuantityLost;
                totalQuantityLost = 0;
            }
        }
    }

    /// <summary>
    /// Totals to distribute; they are read once at the start of each call and never written back.
    /// </summary>
    public class GroupedQuantities
    {
        public double TotalQuantityOK { get; set; }
        public double TotalQuantityDamaged { get; set; }
        public double TotalQuantityLost { get; set; }
    }
}

/*
 * Flattens a parent/child list into display order: first-level items, optionally sorted, each
 * directly followed by its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class SortingHelper
{
    public static List<T> SortByProperty<T>(
    this List<T> items,
    Dictionary<string, Func<T, object>> sortOptions,
    string selectedSort,
    Func<T, string> getParentKey,
    Func<T, string> getIdKey)
    {
        List<T> resultList = new List<T>();
        // Null and empty input both give a new empty list, never null.
        if (items == null || items.Count == 0)
        {
            return resultList;
        }
        if (getParentKey == null || getIdKey == null)
        {
            throw new InvalidOperationException(
                $"Parent or ID property not found on type {typeof(T).Name}");
        }

        // Filter only first-level items
        var firstLevelItems = items
            .Where(x => string.IsNullOrEmpty(getParentKey(x)))
            .ToList();

        // Sort the first level based on selectedSort
        if (!string.IsNullOrEmpty(selectedSort) && sortOptions.TryGetValue(selectedSort, out var sortFunc))
        {
            // An empty selectedSort or a key missing from sortOptions leaves the first level in
            // input order.
            firstLevelItems = firstLevelItems.OrderBy(sortFunc).ToList();
        }

        // Example: A (id 1), B (id 2), C (parent 1) gives A, C, B; children keep input order, and
        // items whose parent is not a first-level id are left out.
        foreach (var item in firstLevelItems)
        {
            resultList.Add(item);

            string parentId = getIdKey(item);
            var childItems = items
                .Where(x => getParentKey(x) == parentId)
                .ToList();

            resultList.AddRange(childItems);
        }

        return resultList;
    }
}

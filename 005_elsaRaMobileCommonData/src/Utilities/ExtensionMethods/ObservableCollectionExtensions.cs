/*
 * Sorts an ObservableCollection in place by a key.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace elsaRa.Mobile.CommonData.Utilities.ExtensionMethods
{
    public static class ObservableCollectionExtensions
    {
        public static void Sort<TCollection, TKey>(
            this ObservableCollection<TCollection> collection,
            Func<TCollection, TKey> selector)
        {
            var sortedcollection = collection.OrderBy(selector).ToList();

            for (var i = 0; i < sortedcollection.Count; i++)
            {
                // Moving items within the same instance raises a Move notification per step
                // instead of replacing the collection. IndexOf finds the first equal item.
                collection.Move(collection.IndexOf(sortedcollection[i]), i);
            }
        }
    }
}

/*
 * Adapter contract: item lookup by position and replacement of the whole item list.
 */
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.Search
{
    public interface ISearchAdapter<T>
    {
        T this[int position] { get; }
        void UpdateItems(List<T> updatedItems);
    }
}

/*
 * Reuses the bay search panel's hint, message and controller unchanged, but sends each search to
 * SearchForBaySingleContract instead of SearchForBay.
 */
using System;
using Android.Content;
using Android.Util;
using elsaRa.Mobile.Core.Projects;

namespace elsaRa.Mobile.UI.Droid.Search
{
    internal class SearchBaySingle : SearchBay
    {
        public SearchBaySingle(Context c, IAttributeSet attrs) : base(c, attrs) { }

        internal override Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false)
        {
            return controller.SearchForBaySingleContract(searchText);
        }
    }
}

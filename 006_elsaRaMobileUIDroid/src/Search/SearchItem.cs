/*
 * Adapts the search panel to items: each search, with the override flag passed through, goes to
 * the item search controller given in Initialize, and its result decides whether the item
 * not-found message shows. Initialize has two overloads, one taking the interface and one taking
 * ItemSearchController, and both throw on null, so once either has run DoSearch has a controller.
 */
namespace elsaRa.Mobile.UI.Droid.Search
{
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office;
    using System;
    using System.Text;

    using Android.Content;
    using Android.Util;
    
    using elsaRa.Mobile.Core;
    using elsaRa.Mobile.CommonData;

    class SearchItem : SearchBase
    {
        private IItemSearch controller;

        public SearchItem(Context c, IAttributeSet attrs) : base(c, attrs) { }

        internal override string NotFoundText => string.Format(Resources.GetString(Resource.String.NoResult), Resources.GetString(Resource.String.Item));

        public void Initialize(IItemSearch controller) =>
            this.controller = controller ?? throw new NullReferenceException(nameof(controller));

        public void Initialize(ItemSearchController controller) =>
            this.controller = controller ?? throw new NullReferenceException(nameof(controller));

        internal override bool DoSearch(string searchText, bool overrideConfiguredSearch = false) =>
            controller.SearchForItem(searchText, overrideConfiguredSearch);
    }
}

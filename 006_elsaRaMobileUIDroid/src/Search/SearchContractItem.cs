/*
 * Provides an item search box that forwards each query to the IContractItemSearch passed to
 * Initialize. Initialize has to come first, because DoSearch calls that controller unchecked.
 * overrideConfiguredSearch is not passed on.
 */
using System;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using Android.Util;

namespace elsaRa.Mobile.UI.Droid.Search
{
    class SearchContractItem : SearchBase
    {
        IContractItemSearch controller;

        public SearchContractItem(Context c, IAttributeSet attrs)
            : base(c, attrs) { }

        internal override string NotFoundText
        {
            get { return String.Format(Resources.GetString(Resource.String.NotFound), Resources.GetString(Resource.String.Item)); }
        }

        public void Initialize(IContractItemSearch controller)
        {
            this.controller = controller;
        }

        internal override bool DoSearch(string searchText, bool overrideConfiguredSearch = false)
        {
            return controller.SearchForItem(searchText);
        }
    }
}

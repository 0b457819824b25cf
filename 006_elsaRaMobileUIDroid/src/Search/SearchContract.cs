/*
 * Adapts the search panel to contracts: each search, run on the background task, goes to the
 * IContractSearch controller given in Initialize. Its boolean result decides whether the contract
 * not-found message is shown.
 */
using System;
using Android.Content;
using Android.Util;

namespace elsaRa.Mobile.UI.Droid.Search
{
    using elsaRa.Mobile.AppBusinessServices.Interfaces;

    internal class SearchContract : SearchBase
    {
        private IContractSearch controller;

        public SearchContract(Context c, IAttributeSet attrs) : base(c, attrs) { }

        internal override String NotFoundText { get { return String.Format(Resources.GetString(Resource.String.NoResult), Resources.GetString(Resource.String.Contract)); } }

        public void Initialize(IContractSearch controller)
        {
            this.controller = controller;
        }

        internal override Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false)
        {
            return controller.SearchForContract(searchText);
        }
    }
}

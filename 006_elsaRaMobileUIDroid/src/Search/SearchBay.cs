/*
 * Adapts the search panel to bay numbers: both the hint and the not-found message use the
 * BayNumber string. Each search goes to the project contract selection controller's SearchForBay.
 * Initialize must supply that controller before any search runs, because DoSearch calls it
 * directly.
 */
using System;
using Android.Content;
using Android.Util;
using elsaRa.Mobile.Core.Projects;

namespace elsaRa.Mobile.UI.Droid.Search
{
    internal class SearchBay : SearchBase
    {
        protected ProjectContractSelectionController controller;

        public SearchBay(Context c, IAttributeSet attrs) : base(c, attrs)
        {
            TxtSearch.Hint = Resources.GetString(Resource.String.BayNumber);
        }

        internal override String NotFoundText { get { return String.Format(Resources.GetString(Resource.String.NoResult), Resources.GetString(Resource.String.BayNumber)); } }

        public void Initialize(ProjectContractSelectionController controller)
        {
            this.controller = controller;
        }

        internal override Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false)
        {
            return controller.SearchForBay(searchText);
        }
    }
}

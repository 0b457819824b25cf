/*
 * Adapts the search panel to cost groups: each background search goes to the InternalJobController
 * given in Initialize, and a false result from SearchForCostGroup brings up the cost group
 * not-found message.
 */
using System;
using Android.Content;
using Android.Util;
using elsaRa.Mobile.Core.QTimesheets;

namespace elsaRa.Mobile.UI.Droid.Search
{
    internal class SearchCostGroup : SearchBase
    {
        private InternalJobController controller;

        public SearchCostGroup(Context c, IAttributeSet attrs) : base(c, attrs) { }
      
        internal override String NotFoundText { get { return String.Format(Resources.GetString(Resource.String.NoResult), Resources.GetString(Resource.String.CostGroup)); } }

        public void Initialize(InternalJobController controller)
        {
            this.controller = controller;
        }

        internal override Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false)
        {
            return controller.SearchForCostGroup(searchText);
        }
    }
}

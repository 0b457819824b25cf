/*
 * Adapts the search panel to jobs: each background search goes to the IJobSearch controller from
 * Initialize, and a false result from SearchForJob brings up the job not-found message.
 */
using System;
using Android.Content;
using Android.Util;
using elsaRa.Mobile.AppBusinessServices.Search;

namespace elsaRa.Mobile.UI.Droid.Search
{ 
    internal class SearchJob : SearchBase
    {
        private IJobSearch controller;

        public SearchJob(Context c, IAttributeSet attrs) : base(c, attrs) { }

        internal override String NotFoundText { get { return String.Format(Resources.GetString(Resource.String.NoResult), Resources.GetString(Resource.String.Job)); } }

        public void Initialize(IJobSearch controller)
        {
            this.controller = controller;
        }

        internal override Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false)
        {          
            return controller.SearchForJob(searchText);
        }
    }
}

/*
 * Adapts the search panel to package groups: each background search goes to the
 * PackageGroupsController from Initialize, and a false result from SearchForPackageGroup brings up
 * the package group not-found message.
 */
using System;
using Android.Content;
using Android.Util;
using elsaRa.Mobile.Core.Stock;

namespace elsaRa.Mobile.UI.Droid.Search
{
    internal class SearchPackageGroup : SearchBase
    {
        private PackageGroupsController controller;

        public SearchPackageGroup(Context c, IAttributeSet attrs) : base(c, attrs) { }
       
        internal override String NotFoundText { get { return String.Format(Resources.GetString(Resource.String.NoResult), Resources.GetString(Resource.String.PackageGroup)); } }

        public void Initialize(PackageGroupsController controller)
        {
            this.controller = controller;
        }

        internal override Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false)
        {
            return controller.SearchForPackageGroup(searchText);
        }
    }
}

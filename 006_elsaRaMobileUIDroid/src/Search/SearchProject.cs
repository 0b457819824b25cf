/*
 * Adapts the search panel to projects: the hint and the not-found message both use the Projects
 * string. Each search goes to the project contract selection controller's SearchForProject, which
 * must be supplied through Initialize before any search runs.
 */
using System;
using Android.Content;
using Android.Util;
using elsaRa.Mobile.Core.Projects;

namespace elsaRa.Mobile.UI.Droid.Search
{
    internal class SearchProject : SearchBase
    {
        private ProjectContractSelectionController controller;

        public SearchProject(Context c, IAttributeSet attrs) : base(c, attrs)
        {
            TxtSearch.Hint = Resources.GetString(Resource.String.Projects);
        }
     
        internal override String NotFoundText { get { return String.Format(Resources.GetString(Resource.String.NoResult), Resources.GetString(Resource.String.Projects)); } }

        public void Initialize(ProjectContractSelectionController controller)
        {
            this.controller = controller;
        }

        internal override Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false)
        {
            return controller.SearchForProject(searchText);
        }
    }
}

/*
 * Adapts the search panel to tests: the not-found message names a test, and each search goes to
 * the TestController from Initialize through SearchForTest. It always passes true as the second
 * argument, whatever the panel's override flag.
 */
using System;
using Android.Content;
using Android.Util;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;

namespace elsaRa.Mobile.UI.Droid.Search
{
    internal class SearchTest : SearchBase
    {
        private TestController controller;

        public SearchTest(Context c, IAttributeSet attrs) : base(c, attrs) { }
        
        internal override String NotFoundText { get { return String.Format(Resources.GetString(Resource.String.NoResult), Resources.GetString(Resource.String.Test)); } }

        public void Initialize(TestController controller)
        {
            this.controller = controller;
        }

        internal override Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false)
        {
            return controller.SearchForTest(searchText, true);
        }
    }
}

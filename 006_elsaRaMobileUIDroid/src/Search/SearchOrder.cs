/*
 * Adapts the search panel to orders: each background search goes to the IOrderSearch controller
 * from Initialize, and a false result from SearchForOrder brings up the order not-found message.
 */
using System;
using Android.Content;
using Android.Util;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Search
{
    internal class SearchOrder : SearchBase
    {

        private IOrderSearch controller;

        public SearchOrder(Context c, IAttributeSet attrs) : base(c, attrs){}

        internal override String NotFoundText { get { return String.Format(Resources.GetString(Resource.String.NoResult), Resources.GetString(Resource.String.Order)); } }

        public void Initialize(IOrderSearch controller)
        {
            this.controller = controller;
        }

        internal override Boolean DoSearch(String searchText, Boolean overrideConfiguredSearch = false)
        {
            return controller.SearchForOrder(searchText);
        }
    }
}

/*
 * Two item search boxes for an off-hire exchange share one OHRExchangeController. The base class
 * holds that controller and the not-found text. Each subclass routes the query to a different
 * controller call: one finds the existing item, the other its replacement. Initialize has to be
 * called before any search, because DoSearch uses the controller without checking it for null.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.AppBusinessServices.Search;
using Android.Util;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.CommonData.Constants;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.AppBusinessServices.OffHire.OHRExchange;

namespace elsaRa.Mobile.UI.Droid.Search
{
    abstract class OHRExchangeSearchBase : SearchBase
    {
        protected OHRExchangeController controller;

        public OHRExchangeSearchBase(Context c, IAttributeSet attrs) : base(c, attrs) { }

        internal override string NotFoundText
        {
            get { return string.Format(Resources.GetString(Resource.String.NotFound), Resources.GetString(Resource.String.Item)); }
        }

        public void Initialize(OHRExchangeController controller)
        {
            this.controller = controller;
        }
    }

    class OHRExchangeInitialItemSearch : OHRExchangeSearchBase
    {
        public OHRExchangeInitialItemSearch(Context c, IAttributeSet attrs) 
            : base(c, attrs) { }

		/// <summary>
		/// overrideConfiguredSearch is ignored here; only the text reaches the controller.
		/// </summary>
		internal override bool DoSearch(string searchText, bool overrideConfiguredSearch = false)
		{
            return controller.SearchForExistingItem(searchText);
		}
    }

    class OHRExchangeNewItemSearch : OHRExchangeSearchBase
    {
        public OHRExchangeNewItemSearch(Context c, IAttributeSet attrs)
            : base(c, attrs) { }

        /// <summary>
        /// This works the same way as the initial-item search, but it asks the controller for the
        /// replacement item instead.
        /// </summary>
        internal override bool DoSearch(string searchText, bool overrideConfiguredSearch = false)
        {
            return controller.SearchForReplacementItem(searchText);
        }
    }
}

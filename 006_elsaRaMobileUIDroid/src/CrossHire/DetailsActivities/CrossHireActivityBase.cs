/*
 * Base for the cross-hire detail activities. It builds a tab manager with three tabs: order, items
 * and memo. Each tab is keyed by one of the tag constants below, which the manager hands to
 * GetFragment to get the fragment behind that tab.
 */
namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities
{
	using System;
	using System.Collections.Generic;

	using Android.App;

	using elsaRa.Mobile.AppBusinessServices.CrossHire;
	using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

	internal abstract class CrossHireActivityBase<TController> : MVVMMultiFragmentActivityBase<TController>
        where TController : CrossHireEnquiryController
    {
        protected const string OrderFragment = "OrderFragment";
        protected const string ItemsFragment = "ItemsFragment";
        protected const string MemoFragment = "MemoFragment";

	protected Dictionary<string, Func<Fragment>> fragmentList;

	protected override void SetupTabs()
	{
		this.tabManager = new Support.TabManager(this, this.GetFragment, 1);

		this.tabManager.AddFragment(Resource.String.Order, OrderFragment);
		this.tabManager.AddFragment(Resource.String.Items, ItemsFragment);
		this.tabManager.AddFragment(Resource.String.CrossHireMemo, MemoFragment);
	}
    }
}

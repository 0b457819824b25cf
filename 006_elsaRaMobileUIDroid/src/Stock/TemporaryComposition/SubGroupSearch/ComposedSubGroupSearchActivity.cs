/*
 * Hosts the composed sub-group search fragment and creates its controller. The controller receives
 * a callback that opens the details screen for a selected group. The tag and the constructor of
 * the single fragment are supplied to the base activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.SubGroupDetails;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.SubGroupSearch
{
	[Activity(
		Label = "@string/ComposedGroups",
		WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
	class ComposedSubGroupSearchActivity : MVVMSingleFragmentActivityBase<ComposedSubGroupSearchController>
	{
		protected override ComposedSubGroupSearchController BuildNewController()
		{
			// The controller gets the current session and OpenDetailsActivity, which it calls with
			// the chosen group key.
			return new ComposedSubGroupSearchController(Session, OpenDetailsActivity);
		}

		protected override string FragmentTag
		{
			get { return "ComposedSubGroupSearchFragment"; }
		}

		protected override Func<Fragment> FragmentConstructor
		{
			get { return () => new ComposedSubGroupSearchFragment(); }
		}
		
		/// <summary>
		/// The key is passed under GroupCodeKey, which the details screen reads. The activity is
		/// started without expecting a result.
		/// </summary>
		private void OpenDetailsActivity(string key)
		{
			var intent = new Intent(this, typeof(ComposedSubGroupDetailsActivity));
			intent.PutExtra(ComposedSubGroupDetailsActivity.GroupCodeKey, key);
			StartActivity(intent);
		}
	}
}

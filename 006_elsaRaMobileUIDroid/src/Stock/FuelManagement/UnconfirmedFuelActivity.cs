/*
 * Shows the unconfirmed fuel items screen as an activity that hosts one fragment. The controller
 * is built from the session and parameters derived from it, and InitializeFragment passes that
 * controller to the UnconfirmedFuelFragment. The base class reads FragmentTag and
 * FragmentConstructor. OnCreate also fetches a search task fragment when a session exists.
 */
using elsaRa.Mobile.AppBusinessServices.Stock.FuelManagement;
using elsaRa.Mobile.AppBusinessServices.Stock.Helpers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.Interfaces;
using System;
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.Core.Stock;

namespace elsaRa.Mobile.UI.Droid.Stock.FuelManagement
{
    [Activity(Label = "@string/UnconfirmedFuelItems", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class UnconfirmedFuelActivity : MVVMSingleFragmentActivityBase<UnconfirmedFuelController>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // With no session, setup stops after the base call and the search task fragment is not
            // fetched.
            if (Session == null) return;

            // The returned fragment is not kept. The call is made only for its effect under this
            // tag.
            TaskFragment.GetFragment<SearchTaskFragment>(FragmentManager, "SearchTaskFragment");
        }

        public void InitializeFragment(Fragment fragment)
        {
            // Fragments of any other type are ignored, so only the fuel fragment gets the
            // controller.
            if (fragment is UnconfirmedFuelFragment)
                ((UnconfirmedFuelFragment)fragment).Init(controller);
        }

        protected override string FragmentTag => "UnconfirmedFuelFragment";
        protected override Func<Fragment> FragmentConstructor => () => new UnconfirmedFuelFragment();

        protected override UnconfirmedFuelController BuildNewController()
        {
            // The parameters are derived from the session first, because the controller
            // constructor takes both the session and the parameters.
            var parameters = UnconfirmedFuelParametersBuilder.BuildExtraFuelTypeParameters(Session);
            return new UnconfirmedFuelController(Session, parameters);
        }
    }
}

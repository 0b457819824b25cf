/*
 * Shared base for search activities driven by an MVVM search controller. It makes the activity's
 * task fragment the search-specific MVVMSearchTaskFragment, found in the fragment manager under
 * that fragment's fixed Tag.
 */
using Android.App;

namespace elsaRa.Mobile.UI.Droid.Search.MVVMSearch
{
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.AppBusinessServices.Search;
    using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
    using elsaRa.Mobile.UI.Droid.Support;

    internal abstract class MVVMSearchActvityBase<TController, TResultItems> : MVVMSingleFragmentActivityBase<TController> where TController : class, IMVVMSearchController<TResultItems>, IMVVMController
    {
        public const string SelectedItemKey = "SelectedItemKey";

        protected override TypedTaskFragment<TController> GetTaskFragment() => 
            TaskFragment.GetFragment<MVVMSearchTaskFragment<TController, TResultItems>>(FragmentManager, MVVMSearchTaskFragment<TController, TResultItems>.Tag);
    }
}

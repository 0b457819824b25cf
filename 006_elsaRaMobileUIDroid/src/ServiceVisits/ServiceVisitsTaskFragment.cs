/*
 * A task fragment for service visits that holds a ServiceVisitsController and a fragment tag, with
 * all of its task handling coming from TaskFragment.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits
{
    internal class ServiceVisitsTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "RouteDetailsTaskFragment";

        internal ServiceVisitsController Controller
        { get; set; }
    }
}

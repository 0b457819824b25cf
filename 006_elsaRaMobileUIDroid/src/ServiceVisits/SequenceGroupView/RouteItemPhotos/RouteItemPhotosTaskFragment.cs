/*
 * Keeps the RouteItemPhotosController of the photo screen, which RouteItemPhotosActivity reads
 * from it or stores into it, so a later activity instance reuses the same controller.
 */
using Android.App;
using Android.Runtime;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Java.Lang;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView.RouteItemPhotos
{
    internal class RouteItemPhotosTaskFragment : TaskFragment
    {
        /// <summary>
        /// Equals the literal tag RouteItemPhotosActivity passes when it looks this fragment up.
        /// </summary>
        internal const string FragmentTag = "RouteItemPhotosTaskFragment";
        internal RouteItemPhotosController Controller { get; set; }
    }
}

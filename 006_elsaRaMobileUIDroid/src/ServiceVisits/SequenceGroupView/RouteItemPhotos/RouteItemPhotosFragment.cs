/*
 * Specializes the shared photo fragment for route items: it binds the base to
 * RouteItemPhotosController and its form state, and gives the tag and name pattern for new image
 * files.
 */
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.UI.Droid.PhotoCapture;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView.RouteItemPhotos
{
    internal class RouteItemPhotosFragment : PhotosFragmentBase<RouteItemPhotosController, RouteItemPhotosFormState>
    {
        public const string FragmentTag = "RouteItemPhotosFragment";

        public override string NewImageFileFormat
        {
            get { return "Route Item-{0}.jpg"; }
        }
    }
}

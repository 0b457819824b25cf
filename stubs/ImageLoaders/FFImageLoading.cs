// Stand-in for Xamarin.FFImageLoading's image view (FFImageLoading.Views.ImageViewAsync): an
// ImageView.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace FFImageLoading.Views
{
    public class ImageViewAsync : ImageView
    {
        public ImageViewAsync(Context context) : base(context)
        {
        }

        public ImageViewAsync(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

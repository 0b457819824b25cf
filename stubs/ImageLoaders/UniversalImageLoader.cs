// Stand-in for the Universal Image Loader binding (UniversalImageLoader.Core, .Core.Assist): the
// shared loader displays an image read from a file path or file: URI into an ImageView.
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace UniversalImageLoader.Core
{
    public class ImageLoader
    {
        public static ImageLoader Instance { get; } = new ImageLoader();

        public ImageLoaderConfiguration Configuration { get; private set; }

        public bool IsInited => Configuration != null;

        public void Init(ImageLoaderConfiguration configuration) => Configuration = configuration;

        public void DisplayImage(string uri, ImageView imageView, DisplayImageOptions options)
        {
            if (Configuration == null)
                throw new InvalidOperationException("ImageLoader must be init with configuration before using");
            // The library loads asynchronously with caching and also accepts http, assets and
            // drawable URIs; this stub decodes on the calling thread, treating any other string as
            // a file path.
            var path = uri != null && uri.StartsWith("file://") ? new Uri(uri).LocalPath : uri;
            var bitmap = path == null ? null : BitmapFactory.DecodeFile(path);
            imageView.SetImageBitmap(bitmap);
        }
    }

    public class ImageLoaderConfiguration
    {
        private ImageLoaderConfiguration()
        {
        }

        public class Builder
        {
            public Builder(Context context)
            {
            }

            /// <summary>
            /// These settings are ignored here, unlike the library.
            /// </summary>
            public Builder ThreadPriority(int threadPriority) => this;

            public Builder DenyCacheImageMultipleSizesInMemory() => this;

            public Builder MemoryCacheSize(int memoryCacheSize) => this;

            public Builder ThreadPoolSize(int threadPoolSize) => this;

            public Builder DefaultDisplayImageOptions(DisplayImageOptions options) => this;

            public Builder DiskCacheExtraOptions(int maxImageWidth, int maxImageHeight, Java.Lang.Object processor) => this;

            public ImageLoaderConfiguration Build() => new ImageLoaderConfiguration();
        }
    }

    public class DisplayImageOptions
    {
        private DisplayImageOptions()
        {
        }

        public static DisplayImageOptions CreateSimple() => new DisplayImageOptions();

        public class Builder
        {
            public Builder CacheOnDisk(bool cacheOnDisk) => this;

            public Builder CacheInMemory(bool cacheInMemory) => this;

            public Builder ConsiderExifParams(bool considerExifParams) => this;

            public Builder ImageScaleType(Assist.ImageScaleType imageScaleType) => this;

            public Builder BitmapConfig(Bitmap.Config bitmapConfig) => this;

            public DisplayImageOptions Build() => new DisplayImageOptions();
        }
    }
}

namespace UniversalImageLoader.Core.Assist
{
    public enum ImageScaleType
    {
        None,
        NoneSafe,
        InSampleInt,
        InSamplePowerOf2,
        Exactly,
        ExactlyStretched,
    }
}

/*
 * Sets up the global image loader singleton and builds the display options used when images are
 * shown. InitImageLoader must run once before any image is loaded, and the app calls it from its
 * Application OnCreate.
 */
using System;
using Android.Content;
using UniversalImageLoader.Core;
using Android.Graphics;
using UniversalImageLoader.Core.Assist;
using Xamarin.Essentials;
using Android.App;

namespace elsaRa.Mobile.UI.Droid
{
  public class ImageLoaderBuilder
  {
    private readonly Context activity;

    public ImageLoaderBuilder(Context activity)
    {
      this.activity = activity ?? throw new ArgumentNullException(nameof(activity));
    }

    public void InitImageLoader()
    {
      var config = new ImageLoaderConfiguration
          .Builder(activity)
          .ThreadPriority(4)
          .DenyCacheImageMultipleSizesInMemory()
          .MemoryCacheSize(15728640)
          .ThreadPoolSize(3)
          .DefaultDisplayImageOptions(DisplayImageOptions.CreateSimple())
          .DiskCacheExtraOptions(480, 320, null)
          .Build();
      ImageLoader.Instance.Init(config);
    }

    public DisplayImageOptions BuildDisplayImageOptions()
    {
      // Images are cached on disk but not in memory, rotated according to EXIF data, scaled
      // exactly to the target view and decoded as ARGB_8888 at four bytes per pixel.
      var displayOptions = new DisplayImageOptions.Builder()
        .CacheOnDisk(true)
        .ConsiderExifParams(true)
        .ImageScaleType(ImageScaleType.Exactly)
        .CacheInMemory(false)
        .BitmapConfig(Bitmap.Config.Argb8888);

      return displayOptions.Build();
    }
  }
}

/*
 * Implements IImageLoader on top of ImageHelper. LoadImage reads a file into a bitmap, compresses
 * it to bytes at the rate taken from the session's mobile system options, and recycles the bitmap.
 * DeleteImage and LoadByteImage pass straight through to File.Delete and ImageHelper.
 */
using System.IO;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.Core;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class ImageLoader : IImageLoader
    {
        private readonly Session session;
        private readonly Context activity;
        private readonly int imageCompression;

        public ImageLoader(Session session, Context activity)
        {
            this.session = session ?? throw new System.ArgumentNullException(nameof(session));
            this.activity = activity ?? throw new System.ArgumentNullException(nameof(activity));

            // The rate is copied once at construction, so a later change to the session's options
            // does not reach this loader.
            imageCompression = session.MobileSystemOptions.ImageCompressionRate;
        }

        public byte[] LoadImage(string filename, bool delete)
        {
            byte[] thePhoto = null;

            // Any failure during loading or compression is swallowed, and the method returns null,
            // the same result as when no bitmap is loaded.
            try
            {
                var compression = imageCompression;
                var images = ImageHelper.LoadImage(filename, delete);
                if (images != null)
                {
                    thePhoto = ImageHelper.GetImageBytes(images, compression);
                    // Recycle frees the bitmap's native memory once its bytes have been taken.
                    images.Recycle();
                }
            }
            catch
            {
            }

            return thePhoto;
        }

        public void DeleteImage(string filename)
        {
           File.Delete(filename);
        }

        public byte[] LoadByteImage(string filename)
        {
            return ImageHelper.LoadByteImage(filename);
        }
    }
}

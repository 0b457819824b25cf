/*
 * Loads, scales, saves and displays JPEG images for the UI. LoadImage reads a file's bytes and
 * decodes them with a power-of-two sample size chosen from the image width. It then rotates the
 * result to match the EXIF orientation. ImageLoader runs that work on a background thread, shrinks
 * the bitmap to 180 dp, and posts it to an ImageView only if the view still carries the same tag.
 * Saving compresses a bitmap to JPEG, through MediaStore on Android 10 and later or into the
 * public Pictures directory on older versions, and reports the outcome with a toast.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Widget;
using AndroidX.Core.Content;
using System;
using System.IO;
using Path = System.IO.Path;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class ImageHelper
    {
        /// <summary>
        /// A missing file returns null and the file is left alone; otherwise the caller owns the
        /// returned bitmap. With delete set, the finally block removes the file once decoding ends,
        /// whether it succeeded or threw.
        /// </summary>
        public static Bitmap LoadImage(string filename, bool delete)
        {
            Action<Bitmap> disposeBitmap = delegate (Bitmap image)
            {
                if (image != null)
                {
                    image.Recycle();
                    image.Dispose();
                }
            };

            Bitmap originalBitmap = null;
            Bitmap rotatedBitmap = null;

            if (!File.Exists(filename))
                return null;

            try
            {
                var ei = new ExifInterface(filename);
                int orientation = ei.GetAttributeInt(ExifInterface.TagOrientation,
                       (int)Android.Media.Orientation.Normal);

                // EXIF orientations 6, 3 and 8 map to 90, 180 and 270 degrees. Every other value,
                // including the mirrored ones and the Normal default, leaves the image unrotated.
                int rotation = 0;
                if (orientation == 6)
                    rotation = 90;
                else if (orientation == 3)
                    rotation = 180;
                else if (orientation == 8)
                    rotation = 270;

                // An unrotated image is returned straight from the decoder. originalBitmap stays
                // null, so the finally block releases nothing.
                if (rotation == 0)
                    return LoadOriginalImage(filename);

                var matrix = new Matrix();
                matrix.PostRotate(rotation);
                originalBitmap = LoadOriginalImage(filename);
                // The rotated result is a new bitmap, so the finally block recycles the source and
                // only the rotated copy reaches the caller.
                rotatedBitmap = Bitmap.CreateBitmap(originalBitmap, 0, 0, originalBitmap.Width, originalBitmap.Height, matrix, true);
                return rotatedBitmap;
            }
            catch (System.Exception ex)
            {
                // On failure both partial bitmaps are released before the exception propagates.
                disposeBitmap(originalBitmap);
                disposeBitmap(rotatedBitmap);
                throw ex;
            }
            finally
            {
                if (delete)
                {
                    File.Delete(filename);
                }
                disposeBitmap(originalBitmap);
            }
        }

        public static Bitmap LoadOriginalImage(string filename)
        {
            // Decoding uses sampling, so a file 3200 pixels wide or more comes back narrower than
            // it is on disk.
            return LoadImage(File.ReadAllBytes(filename));
        }

        public static byte[] LoadByteImage(string filename)
        {
            try
            {
                // Any read error, including a missing file, yields null instead of an exception.
                return File.ReadAllBytes(filename);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public static Bitmap ResizeBitmapPixels(Context context, Bitmap source, int maxSize)
        {
            int width = 0;
            int height = 0;

            // Scales the longer side to maxSize and the shorter side by the same ratio,
            // truncating. For example, 4000 x 3000 with maxSize 500 gives 500 x 375. A square
            // takes the else branch and becomes maxSize on both sides. Smaller sources are scaled
            // up.
            if (source.Width > source.Height)
            {
                float ratio = (float)source.Height / (float)source.Width;

                width = maxSize;
                height = (int)(width * ratio);
            }
            else
            {
                float ratio = (float)source.Width / (float)source.Height;

                height = maxSize;
                width = (int)(height * ratio);
            }

            return Bitmap.CreateScaledBitmap(source, width, height, false);
        }

        public static void RunMediaScan(Context activity, string newImageFile)
        {
            // Run media scanner
            Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
            Java.IO.File f = new Java.IO.File(newImageFile);
            Android.Net.Uri contentUri;
            // Paths containing content are treated as content URIs; others are local files passed
            // as file URIs.
            if (!newImageFile.Contains("content"))
            {
                // The scanner reads only file URIs, so the local path is passed as one.
                contentUri = Android.Net.Uri.FromFile(f);
            }
            else
            {
                contentUri = Android.Net.Uri.Parse(newImageFile);
            }

            mediaScanIntent.SetData(contentUri);
            activity.SendBroadcast(mediaScanIntent);
        }

        public static void ShowImage(Android.App.Activity activity, string filename)
        {
            Intent intent = new Intent(Intent.ActionView);
            Java.IO.File f = new Java.IO.File(filename);
            Android.Net.Uri contentUri;
            if (!filename.Contains("content"))
            {
                // The authority is the package name plus .fileprovider, so a provider with that
                // authority must be declared for GetUriForFile to succeed.
                contentUri = FileProvider.GetUriForFile(activity.ApplicationContext, activity.ApplicationContext.PackageName + ".fileprovider", f);
            }
            else
            {
                contentUri = Android.Net.Uri.Parse(filename);
            }
            intent.SetDataAndType(contentUri, "image/jpg");
            // Grants the viewing app temporary access to the URI; without this grant another app
            // could not open a FileProvider URI.
            intent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission | Android.Content.ActivityFlags.GrantWriteUriPermission);
            activity.StartActivity(intent);
        }

        private static Bitmap LoadImage(byte[] bytes)
        {
            Bitmap bitmap = null;
            // Null bytes give a null bitmap rather than an exception.
            if (bytes != null)
            {
                BitmapFactory.Options options = new BitmapFactory.Options
                {
                    InSampleSize = CalculateSampleSize(bytes)
                };
                bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length, options);
            }

            return bitmap;
        }

        private static int CalculateSampleSize(byte[] imageByteArray)
        {
            //First decode with inJustDecodeBounds = true to check dimensions
            var options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            // With InJustDecodeBounds set, only the dimensions are read into options and no pixels
            // are allocated.
            BitmapFactory.DecodeByteArray(imageByteArray, 0, imageByteArray.Length, options);

            //Calculate inSampleSize
            var width = options.OutWidth;
            // Only the width is examined. Width 4000 gives halfWidth 2000: 2000/1 >= 1600 doubles
            // the size to 2, then 2000/2 = 1000 stops the loop, so the image decodes at 2000
            // pixels wide. Width 8000 ends at 4, and widths up to 3199 stay at 1.
            var inSampleSize = 1;
            var reqWidth = 1600;

            if (width > reqWidth)
            {
                var halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while (halfWidth / inSampleSize >= reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        /**
         * Resize the bitmap to maximum size maxSizeDp, keeping it's aspect ratio so one dimension will be smaller.
         */

        private static Bitmap ResizeBitmapDp(Context context, Bitmap source, int maxSizeDp)
        {
            float screenDensity = context.Resources.DisplayMetrics.Density;

            // Converts dp to pixels with rounding. For example, 180 dp at density 2.0 gives 360.5,
            // which becomes 360.
            int maxSizePx = (int)(maxSizeDp * screenDensity + 0.5f);
            return ResizeBitmapPixels(context, source, maxSizePx);
        }

        public static byte[] GetImageBytes(Bitmap image, int quality = 90)
        {
            MemoryStream memoryStream = new MemoryStream();
            image.Compress(Bitmap.CompressFormat.Jpeg, quality, memoryStream);
            return memoryStream.ToArray();
        }

        public static void SetImageViewFromBytes(ImageView imageView, byte[] bytes)
        {
            // A null array leaves the view's current image untouched. Decoding happens at full
            // size, without the sampling LoadImage applies.
            if (bytes == null)
                return;
            Bitmap bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            imageView.SetImageBitmap(bitmap);
        }

        public static string SaveBitmapAsJpeg(Android.App.Activity activity, Bitmap bitmap, int compressionRate, string filePath)
        {
            // Whenever nothing new is written, the caller gets filePath back, including this
            // null-bitmap case.
            if (bitmap == null)
            {
                Toast.MakeText(activity, Resource.String.save_fail, ToastLength.Short).Show();
                return filePath;
            }
            else
            {
                // Android 10 and above (API 29+)
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                    return SaveBitmapToPictures(activity, bitmap, compressionRate, filePath);
                }

                // Android 9 or below (API < 29)
                string storageDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;
                // The copy goes into Pictures with a compressed_ prefix, and FileMode.Create
                // overwrites any file already there with that name.
                string destinationPath = Path.Combine(storageDir, "compressed_" + Path.GetFileName(filePath));

                try
                {
                    using (var fileStream = new FileStream(destinationPath, FileMode.Create))
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Jpeg, compressionRate, fileStream);
                        fileStream.Flush();
                    }

                    // This runs after the using block has closed the stream, so ExifInterface sees
                    // the complete JPEG.
                    CopyExifMetadata(filePath, destinationPath); // Copy EXIF metadata

                    Toast.MakeText(activity, string.Format("{0} : {1}", activity.Resources.GetString(Resource.String.save_success), compressionRate), ToastLength.Short).Show();
                    return destinationPath;
                }
                catch (System.Exception)
                {
                    Toast.MakeText(activity, Resource.String.save_fail, ToastLength.Short).Show();
                    return filePath;
                }
            }
        }

        /// <summary>
        /// Writes through MediaStore rather than a file path and returns filePath on success and
        /// failure alike, so only the toast tells the two apart.
        /// </summary>
        public static string SaveBitmapToPictures(Android.App.Activity activity, Bitmap bitmap, int compressionRate, string filePath)
        {
            try
            {
                ContentResolver resolver = Android.App.Application.Context.ContentResolver;
                ContentValues values = new ContentValues();
                values.Put(MediaStore.Images.Media.InterfaceConsts.DisplayName, Path.GetFileName(filePath));
                values.Put(MediaStore.Images.Media.InterfaceConsts.MimeType, "image/jpeg");

                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                    // Android 10+: Save inside Pictures directory
                    values.Put(MediaStore.Images.Media.InterfaceConsts.RelativePath, "Pictures/");
                }

                // Insert creates the gallery entry and returns its URI, and the JPEG is then
                // streamed into that entry.
                var uri = resolver.Insert(MediaStore.Images.Media.ExternalContentUri, values);
                string destPath = filePath;
                using (var stream = resolver.OpenOutputStream(uri))
                {
                    bitmap.Compress(Bitmap.CompressFormat.Jpeg, compressionRate, stream);
                    stream.Flush();
                }

                Toast.MakeText(activity, string.Format("{0} : {1}", activity.Resources.GetString(Resource.String.save_success), compressionRate), ToastLength.Short).Show();
                return destPath;
            }
            catch (System.Exception)
            {
                Toast.MakeText(activity, Resource.String.save_fail, ToastLength.Short).Show();
                return filePath;
            }
        }

        /// <summary>
        /// Copies only the orientation tag. Any failure is logged under ExifError and swallowed, so
        /// the save still reports success.
        /// </summary>
        private static void CopyExifMetadata(string sourcePath, string destPath)
        {
            try
            {
                var oldExif = new ExifInterface(sourcePath);
                var newExif = new ExifInterface(destPath);

                string orientation = oldExif.GetAttribute(ExifInterface.TagOrientation);
                newExif.SetAttribute(ExifInterface.TagOrientation, orientation);
                newExif.SaveAttributes();
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Error("ExifError", "Failed to copy Exif metadata: " + ex.ToString());
            }
        }

        // Loader task for updating the UI thread when complete

        internal class ImageLoader : AsyncTask
        {
            // The context object is required to look up system resources
            private readonly Context context;

            // The imageView
            private readonly ImageView imageView;

            // The filename
            private readonly string filename;

            // To ensure the loader doesn't update an image that is no longer in the view
            private readonly string imageViewTag;

            // This is the resulting bitmap
            private Bitmap bitmap;

            // The last exception.
            private System.Exception ex;

            /// <summary>
            /// Tags the view with the filename only if it has no tag yet, then remembers the tag
            /// text. OnPostExecute compares against it to drop a result for a view that has since
            /// been retagged.
            /// </summary>
            public ImageLoader(Context context, ImageView imageView, string filename)
            {
                this.context = context;
                this.imageView = imageView;
                this.filename = filename;
                if (this.imageView.Tag == null)
                {
                    this.imageView.Tag = filename;
                }
                imageViewTag = imageView.Tag.ToString();
            }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                try
                {
                    // The source file is never deleted here. A missing file gives null, the resize
                    // then throws, and that failure is recorded like any other.
                    Bitmap loadedBitmap = ImageHelper.LoadImage(filename, false);
                    bitmap = ImageHelper.ResizeBitmapDp(context, loadedBitmap, 180);
                    // Releases the full-size bitmap once a separate scaled copy exists; if scaling
                    // returned the same object, that object is kept.
                    if (loadedBitmap != bitmap)
                    {
                        loadedBitmap.Recycle();
                        loadedBitmap.Dispose();
                    }
                }
                catch (System.Exception ex)
                {
                    // Recording the exception stops OnPostExecute from applying a bitmap.
                    this.ex = ex;
                    elsaRa.Mobile.AppBusinessServices.ErrorManagement.ErrorDatabaseWrapper.SaveError(ex, elsaRa.Mobile.AppBusinessServices.Enums.ErrorSource.Source.ImageLoader, "");
                }

                return 0;
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);
                // This runs on the UI thread and sets the image only after a successful load and
                // only while the view's tag still matches.
                if (ex == null && (string)imageView.Tag == imageViewTag)
                {
                    imageView.SetImageBitmap(bitmap);
                }
            }
        }
    }
}

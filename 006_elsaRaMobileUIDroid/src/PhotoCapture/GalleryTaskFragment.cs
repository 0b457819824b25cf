/*
 * Saves a captured or picked photo through the GalleryController on a background AsyncTask while
 * the fragment's progress dialog is shown. SavePhoto handles a file already on disk.
 * SavePhotoFromUri first copies a content URI's bytes into the given output file, then runs the
 * same steps. Those steps optionally resize and recompress the file in place, run a media scan and
 * pass the path to Controller.SavePhoto. A failure in the background is stored and rethrown on the
 * UI thread after the dialog is dismissed.
 */
using System;
using System.IO;
using Android.Graphics;
using Android.Net;
using Android.OS;
using AndroidX.Core.Content;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.Support;
using Java.IO;

namespace elsaRa.Mobile.UI.Droid.PhotoCapture
{
    public class GalleryTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "GalleryTaskFragment";

        /// <summary>
        /// Must be set before either save method is called, since the background work calls
        /// Controller.SavePhoto and reads its session.
        /// </summary>
        internal GalleryController Controller { get; set; }

        internal void SavePhoto(string newImageFile)
        {
            SavePhotoTask task = new SavePhotoTask(this, newImageFile);
            task.Execute();
        }

        internal void SavePhotoFromUri(Android.Net.Uri inputUri, Java.IO.File outputFile)
        {
            SavePhotoFromUriTask task = new SavePhotoFromUriTask(this, inputUri, outputFile);
            task.Execute();
        }

        private class SavePhotoTask : AsyncTask
        {
            protected readonly GalleryTaskFragment parent;

            private readonly string imagefilePath;

            public SavePhotoTask(GalleryTaskFragment parent, string newImageFile)
            {
                this.parent = parent;
                imagefilePath = newImageFile;
            }

            /// <summary>
            /// Holds the exception caught in DoInBackground. OnPostExecute, which runs on the UI
            /// thread, dismisses the progress first and then rethrows it.
            /// </summary>
            protected System.Exception Ex { get; set; }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.lblThePhoto, Resource.String.lblSaving, false);
            }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                try
                {
                    // With AlternateImageCompression on, the file is shrunk before anything else
                    // reads it, so the media scan and the controller both see the compressed
                    // version.
                    if (SessionLocator.GetSession(false).MobileSystemOptions.AlternateImageCompression)
                    {
                        ResizePhoto();
                    }

                    ImageHelper.RunMediaScan(parent.Activity, imagefilePath);

                    parent.Controller.SavePhoto(imagefilePath);
                }
                catch (System.Exception ex)
                {
                    Ex = ex;
                }

                // OnPostExecute does not inspect this result; only Ex decides whether the save
                // failed.
                return true;
            }

            private void ResizePhoto()
            {
                Bitmap captureBitmap = ImageHelper.LoadImage(imagefilePath, true);
                Bitmap smallerBitmap = ImageHelper.ResizeBitmapPixels(parent.Activity, captureBitmap, 800);

                // FileMode.Create truncates the original file, which works because captureBitmap
                // already holds its decoded pixels. Both bitmaps are recycled even when Compress
                // throws.
                using (FileStream fs = new FileStream(imagefilePath, FileMode.Create))
                {
                    try
                    {
                        smallerBitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, ((ISettingsManager)parent.Controller.session).MobileSystemOptions.ImageCompressionRate, fs);
                    }
                    finally
                    {
                        captureBitmap.Recycle();
                        smallerBitmap.Recycle();
                    }
                }
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);

                parent.DismissProgress();

                if (Ex != null)
                {
                    throw Ex;
                }
            }
        }


        private class SavePhotoFromUriTask : SavePhotoTask
        {
            private Android.Net.Uri inputUri;
            private Java.IO.File outputFile;

            public SavePhotoFromUriTask(GalleryTaskFragment parent, Android.Net.Uri inputUri, Java.IO.File outputFile) 
                : base(parent, outputFile.AbsolutePath)
            {
                this.inputUri = inputUri;
                this.outputFile = outputFile;
            }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                try
                {
                    var data = parent.Activity.ContentResolver.OpenInputStream(inputUri);
                    using (var file = System.IO.File.Create(outputFile.AbsolutePath))
                    {
                        data.CopyTo(file, 4096);
                    }

                    // After the copy is closed, the inherited steps run on the output file; an
                    // exception there is caught and stored by the base method itself.
                    base.DoInBackground();
                }
                catch (System.Exception ex)
                {
                    Ex = ex;
                }

                return true;
            }
        }

    }
}

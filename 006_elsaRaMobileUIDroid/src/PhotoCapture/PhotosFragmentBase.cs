/*
 * Base for fragments that show a controller's images in a grid and let the user take a new photo
 * with the camera or pick one from the device gallery. Init binds the controller, subscribes to
 * its FormStateChanged and ImagesChanged events and fills an ImageAdapter; ImagesChanged refills
 * the adapter and FormStateChanged refreshes the buttons. CapturePhoto records the target file
 * path in the controller's state before starting the camera. OnActivityResult reads that path
 * back, optionally recompresses the file, adds it to the controller, saves state and runs a media
 * scan. Picked images follow the same route, except that compression writes a new copy instead of
 * overwriting. Subclasses supply the file name format.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Java.IO;
using Xamarin.Essentials;
using AndroidX.Core.Content;
using Environment = Android.OS.Environment;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using Android.App;
using Android.Database;

namespace elsaRa.Mobile.UI.Droid.PhotoCapture
{
    /// <summary>
    /// The controller supplies the events, state and image operations used below. Its State carries
    /// NewImage and AddedImage between starting an activity and handling its result.
    /// </summary>
    abstract class PhotosFragmentBase<TController, TState> : Android.App.Fragment
        where TController : class, IPhotoDisplayFragmentController<TState>
        where TState : IPhotoDisplayFragmentControllerState
    {
        /// <summary>
        /// Passed to StartActivityForResult so OnActivityResult can tell a camera result from a
        /// gallery pick.
        /// </summary>
        private const int PhotoRequestCode = 1;
        private const int GalleryRequestCode = 2;

        private GridView gridView;
        protected Button btnNewPhoto;
        protected Button btnAddPhoto;

        protected TController controller;
        /// <summary>
        /// Drives the button states in UpdateForm and the enabled state of the delete menu item.
        /// </summary>
        protected bool readOnly;

        protected ImageAdapter imageAdapter;

        public PhotosFragmentBase()
        {
        }

        /// <summary>
        /// Requires OnCreateView to have run, since it assigns the adapter to gridView. Events are
        /// subscribed only when a different controller arrives, but the adapter is rebuilt from
        /// GetGenericImages on every call.
        /// </summary>
        public void Init(TController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;

                this.controller.FormStateChanged += new System.EventHandler(this.controller_FormStateChanged);
                this.controller.ImagesChanged += new System.EventHandler(this.controller_imagesChanged);
            }

            imageAdapter = new ImageAdapter(this.Activity, this.controller.GetGenericImages().ToList());
            this.gridView.Adapter = imageAdapter;

            UpdateForm();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_photo_display, container, false);
            SetupControls(view);

            return view;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            Interfaces.IFragmentActivity activity = this.Activity as Interfaces.IFragmentActivity;
            if (activity != null)
            {
                activity.InitializeFragment(this);
            }
        }


        #region Take/Add Photo
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            var session = SessionLocator.GetSession(false);

            // Request codes other than the two used here go to the base implementation untouched.
            if (requestCode != PhotoRequestCode && requestCode != GalleryRequestCode)
            {
                base.OnActivityResult(requestCode, resultCode, data);
                return;
            }

            // -1 is Android's RESULT_OK value. A cancelled camera or picker matches neither
            // branch, so nothing is added.
            if (requestCode == PhotoRequestCode && (int)resultCode == -1)
            {
                try
                {
                    if (session.MobileSystemOptions.AlternateImageCompression)
                    {
                        // In case compression enabled, new image named will have been assigned in NewImage.
                        // Need to load, resize, compress and then save back overwriting added image.

                        Bitmap captureBitmap = ImageHelper.LoadImage(this.controller.State.NewImage, true);
                        Bitmap smallerBitmap = ImageHelper.ResizeBitmapPixels(this.Activity, captureBitmap, 800);

                        // The camera has already written the full-size capture to NewImage.
                        // FileMode.Create truncates it only after both bitmaps are in memory, and
                        // the JPEG quality is the session's ImageCompressionRate.
                        using (FileStream fs = new FileStream(this.controller.State.NewImage, FileMode.Create))
                        {
                            smallerBitmap.Compress(Bitmap.CompressFormat.Jpeg, ((ActivityBase)this.Activity).Session.MobileSystemOptions.ImageCompressionRate, fs);
                            fs.Close();
                            captureBitmap.Recycle();
                            smallerBitmap.Recycle();
                        }
                    }

                    // The image is added with empty notes and state is saved before the media
                    // scan. An exception at any step ends in the empty catch, and nothing after
                    // that step runs.
                    this.controller.AddImage(this.controller.State.NewImage, string.Empty);

                    controller.SaveState();

                    // Add to gallery
                    ImageHelper.RunMediaScan(this.Activity, this.controller.State.NewImage);
                }
                catch (Exception)
                {
                }
            }
            else if (requestCode == GalleryRequestCode && (int)resultCode == -1)
            {
                try
                {
                    var image = data.Data;
                    // The picker returns a content URI; GetPathToImage turns it into a file path
                    // so the rest of the branch can read the image as a file.
                    this.controller.State.AddedImage = GetPathToImage(image);

                    if (session.MobileSystemOptions.AlternateImageCompression)
                    {
                        // Load and resize the picked image, then save the compressed copy to a new
                        // file of the app's own, so the user's original in the gallery is untouched.

                        Bitmap captureBitmap = ImageHelper.LoadImage(this.controller.State.AddedImage, false);
                        Bitmap smallerBitmap = ImageHelper.ResizeBitmapPixels(this.Activity, captureBitmap, 800);

                        Java.IO.File mediaStorageDir = new Java.IO.File(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures), "elsaRa");
                        if (!mediaStorageDir.Exists())
                            mediaStorageDir.Mkdirs();
                        // AddedImage now points at the new copy, so the controller receives the
                        // compressed file. Without compression, the picked file's own path is
                        // added.
                        this.controller.State.AddedImage = new Java.IO.File(mediaStorageDir, string.Format(NewImageFileFormat, Guid.NewGuid())).Path;

                        using (FileStream fs = new FileStream(this.controller.State.AddedImage, FileMode.Create))
                        {
                            smallerBitmap.Compress(Bitmap.CompressFormat.Jpeg, ((ActivityBase)this.Activity).Session.MobileSystemOptions.ImageCompressionRate, fs);
                            fs.Close();
                            captureBitmap.Recycle();
                            smallerBitmap.Recycle();
                        }
                    }

                    this.controller.AddImage(this.controller.State.AddedImage, string.Empty);

                    controller.SaveState();

                    // Add to gallery
                    ImageHelper.RunMediaScan(this.Activity, this.controller.State.AddedImage);
                }
                catch
                {
                }
            }
        }

        private string GetPathToImage(Android.Net.Uri uri)
        {
            string[] proj = { MediaStore.Images.Media.InterfaceConsts.Data };

            // Reads the MediaStore Data column from the first row of the query, which holds the
            // file path of the picked image.
            var cursor = this.Activity.ContentResolver.Query(uri, proj, null, null, null);
            var columnIndex = cursor.GetColumnIndex(MediaStore.Images.Media.InterfaceConsts.Data);
            cursor.MoveToFirst();
            return cursor.GetString(columnIndex);
        }
        #endregion

        #region Context Menu Setup
        public override void OnCreateContextMenu(Android.Views.IContextMenu menu, Android.Views.View v, Android.Views.IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);

            this.Activity.MenuInflater.Inflate(Resource.Menu.menu_photo_display, menu);
            // The context menu is always registered; a read-only fragment only loses the delete
            // item, while view stays available.
            menu.FindItem(Resource.Id.deleteitem).SetEnabled(!readOnly);
        }

        public override bool OnContextItemSelected(Android.Views.IMenuItem item)
        {
            AdapterView.AdapterContextMenuInfo info = (Android.Widget.AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            int index = info.Position;
            ObjectContainer container = (ObjectContainer)this.imageAdapter.GetItem(index);
            // The cast requires the adapter's items to be FormStateImage instances.
            FormStateImage image = (FormStateImage)container.Object;

            switch (item.ItemId)
            {
                case (Resource.Id.deleteitem):
                    string question = string.Format(Resources.GetString(Resource.String.lblAreYouSure), Resources.GetString(Resource.String.lblPhoto));
                    // The image is deleted only after the user confirms; the negative callback
                    // does nothing.
                    DialogHelper.ShowAreYouSure(this.Activity, question, (sender, args) => DeleteImage(image), (sender, args) => { });
                    return true;

                case (Resource.Id.viewitem):
                    ViewImage(image);
                    return true;

            }
            // Menu ids not handled here fall back to the base class.
            return base.OnContextItemSelected(item);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (this.controller != null)
            {
                // Removing new delegates for the same methods and target drops the subscriptions
                // made in Init.
                this.controller.FormStateChanged -= new System.EventHandler(this.controller_FormStateChanged);
                this.controller.ImagesChanged -= new System.EventHandler(this.controller_imagesChanged);
            }
        }
        #endregion

        private void ViewImage(FormStateImage image)
        {
            ImageHelper.ShowImage(this.Activity, image.Filename);
        }

        private void DeleteImage(FormStateImage image)
        {
            this.controller.DeleteImage(image);
        }

        private void SetupControls(View view)
        {
            gridView = view.FindViewById<GridView>(Resource.Id.GridViewPhotos);
            gridView.ItemClick += new System.EventHandler<AdapterView.ItemClickEventArgs>(this.gridView_ItemClick);
            RegisterForContextMenu(gridView);

            btnNewPhoto = view.FindViewById<Button>(Resource.Id.btnNewPhoto);
            btnNewPhoto.Click += btnNewPhoto_Click;

            btnAddPhoto = view.FindViewById<Button>(Resource.Id.btnAddPhoto);
            btnAddPhoto.Click += btnAddPhoto_Click;
        }

        private void btnNewPhoto_Click(object sender, EventArgs e)
        {
            // CapturePhoto is async and its task is not awaited, so the click handler returns
            // before the permission prompt is answered.
            CapturePhoto();
        }

        private void btnAddPhoto_Click(object sender, EventArgs e)
        {
            AddPhoto();
        }

        private void AddPhoto()
        {
            Intent photoIntent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            StartActivityForResult(photoIntent, GalleryRequestCode);
        }

        private async Task CapturePhoto()
        {
            // Need to check permissions first
            var result = await Permissions.CheckStatusAsync<Permissions.Camera>();
            // Permission is requested only when the first check does not report it as granted. If
            // it is still not granted after the request, nothing happens.
            if (result != PermissionStatus.Granted)
            {
                result = await Permissions.RequestAsync<Permissions.Camera>();
            }

            // Check updated permissions
            if (result == PermissionStatus.Granted)
            {
                Intent photoIntent = new Intent(MediaStore.ActionImageCapture);

                // Two early exits, each with a toast: the device has no camera hardware, or no
                // activity can handle the capture intent.
                if (!this.Activity.PackageManager.HasSystemFeature(PackageManager.FeatureCamera))
                {
                    Toast.MakeText(this.Activity, Resource.String.lblSorryNoCameraDetected, ToastLength.Short).Show();
                    return;
                }
                else if (this.Activity.PackageManager.QueryIntentActivities(photoIntent, PackageInfoFlags.MatchDefaultOnly).Count == 0)
                {
                    Toast.MakeText(this.Activity, Resource.String.lblSorryNoCameraAppDetected, ToastLength.Short).Show();
                    return;
                }

                Java.IO.File mediaStorageDir = new Java.IO.File(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures), "elsaRa");

                // Ensure base storage path exists
                if (!mediaStorageDir.Exists())
                    mediaStorageDir.Mkdirs();

                // The subclass's NewImageFileFormat receives a new Guid as {0}, giving each
                // capture a distinct file name.
                Java.IO.File mediaFile = new Java.IO.File(mediaStorageDir, string.Format(NewImageFileFormat, Guid.NewGuid()));

                // Stored before launching because OnActivityResult reads NewImage from the
                // controller's state to find the written file.
                this.controller.State.NewImage = mediaFile.Path;

                var uri = FileProvider.GetUriForFile(this.Activity.ApplicationContext, this.Activity.ApplicationContext.PackageName + ".fileprovider", mediaFile);
                // The camera app writes the full-size image straight to this FileProvider content
                // URI.
                photoIntent.PutExtra(MediaStore.ExtraOutput, uri);
                StartActivityForResult(photoIntent, PhotoRequestCode);
            }
        }

        /// <summary>
        /// Called from Init and on every FormStateChanged; subclasses can override it to update
        /// more controls.
        /// </summary>
        protected virtual void UpdateForm()
        {
            btnNewPhoto.Enabled = !readOnly;
            btnAddPhoto.Enabled = !readOnly;
        }

        private void controller_imagesChanged(object sender, EventArgs e)
        {
            // Rebuilds the list from the controller and swaps it into the existing adapter.
            imageAdapter.UpdateItems(controller.GetGenericImages().ToList());
        }

        private void gridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ObjectContainer container = (ObjectContainer)imageAdapter.GetItem(e.Position);
            FormStateImage image = (FormStateImage)container.Object;

            ViewImage(image);
        }

        private void controller_FormStateChanged(object sender, System.EventArgs e)
        {
            UpdateForm();
        }

        /// <summary>
        /// Format string that receives a new Guid as {0}, used to name each captured file and each
        /// compressed copy of a picked image.
        /// </summary>
        public abstract string NewImageFileFormat { get; }
    }
}

/*
 * Base list fragment that shows, for each item a subclass supplies, a grid of up to twenty photo
 * slots, and lets the user capture, pick, view or delete photos. Init wires the controller through
 * the abstract SetupController and builds the adapter from GetItems. The adapter renders each row
 * and tags every slot with the item key, plus the image key when the slot is filled; the shared
 * click listener splits that tag to choose an action. Capture and gallery picks are launched with
 * StartActivityForResult and return to OnActivityResult, where the image is re-encoded and handed
 * to the subclass's AddImage. The pending item key and camera file path are kept in fields and in
 * the instance-state bundle, because they must survive until that result arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;
using AndroidX.Core.Content;
using Environment = Android.OS.Environment;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Interfaces;
using Android.App;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace elsaRa.Mobile.UI.Droid.PhotoCapture
{
    /// <summary>
    /// Subclasses supply the data and the persistence through GetItems, AddImage, RemovePhoto and
    /// GetImageFile, and handle controller subscriptions through SetupController and
    /// UnsubscribeFromControllerEvents.
    /// </summary>
    internal abstract class FourPhotoFragmentBase : ListFragment
    {
        /// <summary>
        /// One list row: a heading built from Description and ItemNo, the photos attached so far,
        /// and how many slots to show.
        /// </summary>
        internal class FourPhotoItem : ModelBase
        {
            public FourPhotoItem()
            {
                ItemNo = string.Empty;
                Description = string.Empty;
                Images = new List<FourPhotoImage>();
            }

            public string ItemNo { get; set; }

            public string Description { get; set; }

            /// <summary>
            /// Compared against 1-based slot numbers, so a value of 7 shows slots 1 to 7 and hides
            /// 8 to 20; any value of 20 or more shows all twenty.
            /// </summary>
            public double RequiredImageCount { get; set; }

            /// <summary>
            /// SetupImages pads this list in place with null entries up to 20, and a null entry
            /// stands for an empty slot. Only the first twenty entries are ever displayed.
            /// </summary>
            public List<FourPhotoImage> Images { get; set; }
        }

        internal class FourPhotoImage
        {
            /// <summary>
            /// Key follows the separator in a filled slot's tag and is what display and removal
            /// receive as imageKey.
            /// </summary>
            public string Key { get; set; }

            public string Filename { get; set; }
        }

        #region Private Classes
        private class FourPhotoAdapter : ModelAdapter<FourPhotoItem>
        {
            /// <summary>
            /// A single instance is shared by every slot of every row. Each view's Tag identifies
            /// what was tapped, so the only state the listener keeps is the remembered gallery
            /// checkbox.
            /// </summary>
            private class ImageClickListener : Java.Lang.Object, View.IOnClickListener, View.IOnLongClickListener
            {
                private FourPhotoFragmentBase fragment;
                /// <summary>
                /// Set by the adapter to whichever checkbox last changed; while it is null, tapping
                /// an empty slot always opens the camera.
                /// </summary>
                public CheckBox chkFromGallery;

                public ImageClickListener(FourPhotoFragmentBase fragment)
                {
                    this.fragment = fragment;
                }
                public void OnClick(View v)
                {
                    if (v.Tag != null)
                    {
                        string tag = v.Tag.ToString();
                        string itemKey;
                        string imageKey;

                        SetupKeys(tag, out itemKey, out imageKey);
                        // A filled slot opens its photo. An empty slot adds one, from the gallery
                        // when the remembered checkbox is ticked and from the camera otherwise.
                        if (imageKey != null)
                        {
                            fragment.DisplayPhoto(itemKey, imageKey);
                        }
                        else
                        {
                            if (chkFromGallery != null)
                            {
                                if (!chkFromGallery.Checked)
                                {
                                    fragment.CapturePhoto(itemKey);
                                }
                                else
                                {
                                    fragment.AddPhoto(itemKey);
                                }
                            }
                            else
                            {
                                fragment.CapturePhoto(itemKey);
                            }
                        }
                    }
                }

                public bool OnLongClick(View v)
                {
                    if (v.Tag != null)
                    {
                        string tag = v.Tag.ToString();
                        string itemKey;
                        string imageKey;

                        SetupKeys(tag, out itemKey, out imageKey);
                        // Long-pressing an empty slot does nothing, but the press is still
                        // consumed.
                        if (imageKey != null)
                        {
                            fragment.CheckRemovePhoto(imageKey);
                        }
                    }

                    // Returning true marks the long press as handled, so no ordinary click fires
                    // after it.
                    return true;
                }


                /// <summary>
                /// Splits at the first separator: "A12|img3" gives itemKey "A12" and imageKey
                /// "img3". A tag with no separator, such as "A12", gives itemKey "A12" and a null
                /// imageKey, which means an empty slot.
                /// </summary>
                private void SetupKeys(string tag, out string itemKey, out string imageKey)
                {
                    if (tag.Contains(TagSeperator))
                    {
                        itemKey = tag.Substring(0, tag.IndexOf(TagSeperator));
                        imageKey = tag.Substring(tag.IndexOf(TagSeperator) + 1);
                    }
                    else
                    {
                        itemKey = tag;
                        imageKey = null;
                    }
                }
            }

            #region Private Fields
            private ImageClickListener clickListener;
            private CheckBox chkFromGallery;
            #endregion

            #region Constructs
            /// <summary>
            /// The list handed to the base adapter comes from the fragment's abstract GetItems, so
            /// that data must be ready when Init runs.
            /// </summary>
            public FourPhotoAdapter(Activity context, FourPhotoFragmentBase fragment)
                : base(context, fragment.GetItems())
            {
                this.clickListener = new ImageClickListener(fragment);
            }
            #endregion

            #region Public Methods
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];
                // Every row uses the twenty-slot layout whatever RequiredImageCount is; the slots
                // beyond that count are hidden in SetupImage.
                View view = GetLayout(convertView, Resource.Layout.five_photo);
                var heading = view.FindViewById<TextView>(Resource.Id.heading);
                heading.Text = string.Format("{0} {1}", item.Description, item.ItemNo);
                SetupImages(item, view);
                // Hooking the row's checkbox to chkFromGalleryChanged is how its state reaches the
                // shared listener.
                chkFromGallery = view.FindViewById<CheckBox>(Resource.Id.chkFromGalleryType5);
                chkFromGallery.CheckedChange += chkFromGalleryChanged;
                return view;

            }
            #endregion

            /// <summary>
            /// Keeps the shared click listener pointing at the checkbox that changed and in step
            /// with its checked state.
            /// </summary>
            private void chkFromGalleryChanged(object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                if (args.IsChecked)
                {
                    clickListener.chkFromGallery = (CheckBox)sender;
                    clickListener.chkFromGallery.Checked = true;
                }
                else
                {
                    clickListener.chkFromGallery = (CheckBox)sender;
                    clickListener.chkFromGallery.Checked = false;
                }
            }

            #region Private Methods
            private void SetupImages(FourPhotoItem item, View view)
            {
                var imageList = item.Images;
                // Padding guarantees that indexes 0 to 19 exist for the calls below. For example,
                // an item with 3 images gains 17 null entries.
                while (imageList.Count < 20)
                {
                    imageList.Add(null);
                }
                // Rows two, three and four are made visible once the count reaches 5, 10 and 15
                // respectively.
                if (item.RequiredImageCount >= 5)
                    view.FindViewById<LinearLayout>(Resource.Id.imageRow2).Visibility = ViewStates.Visible;
                if (item.RequiredImageCount >= 10)
                    view.FindViewById<LinearLayout>(Resource.Id.imageRow3).Visibility = ViewStates.Visible;
                if (item.RequiredImageCount >= 15)
                    view.FindViewById<LinearLayout>(Resource.Id.imageRow4).Visibility = ViewStates.Visible;

                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item1), imageList[0], 1, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item2), imageList[1], 2, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item3), imageList[2], 3, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item4), imageList[3], 4, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item5), imageList[4], 5, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item6), imageList[5], 6, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item7), imageList[6], 7, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item8), imageList[7], 8, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item9), imageList[8], 9, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item10), imageList[9], 10, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item11), imageList[10], 11, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item12), imageList[11], 12, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item13), imageList[12], 13, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item14), imageList[13], 14, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item15), imageList[14], 15, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item16), imageList[15], 16, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item17), imageList[16], 17, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item18), imageList[17], 18, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item19), imageList[18], 19, item.RequiredImageCount);
                SetupImage(item, view.FindViewById<ImageView>(Resource.Id.imageType5_Item20), imageList[19], 20, item.RequiredImageCount);
            }

            private void SetupImage(FourPhotoItem item, ImageView imageView, FourPhotoImage image, short imageNumber, double imageCount)
            {
                // For an empty slot the tag is the plain item key. When a photo is present it is
                // replaced below with "itemKey|imageKey", which is how ImageClickListener tells
                // the two cases apart.
                imageView.Tag = item.Key;
                if (image == null)
                {
                    imageView.SetImageResource(Resource.Drawable.ic_photo_camera_no_image);
                }
                else
                {
                    imageView.Tag = item.Key + "|" + image.Key;
                    // The placeholder shows at once, and the actual file is loaded by the
                    // ImageHelper.ImageLoader started with Execute.
                    imageView.SetImageResource(Resource.Drawable.ic_photo_camera_image);
                    var imageLoader = new ImageHelper.ImageLoader(cdt, imageView, image.Filename);
                    imageLoader.Execute();
                }
                imageView.SetOnClickListener(clickListener);
                imageView.SetOnLongClickListener(clickListener);

                // Slots past the required count are both hidden and disabled; with a count of 4,
                // slot 5 is set to Gone.
                if (imageNumber <= imageCount)
                {
                    imageView.Visibility = ViewStates.Visible;
                    imageView.Enabled = true;
                }
                else
                {
                    imageView.Visibility = ViewStates.Gone;
                    imageView.Enabled = false;
                }
            }
            #endregion
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Request codes that let OnActivityResult tell camera results (1) from gallery results
        /// (2).
        /// </summary>
        private const int PhotoRequestCode = 1;
        private const int GalleryRequestCode = 2;
        /// <summary>
        /// Names of the instance-state entries written in OnSaveInstanceState and read back in
        /// OnViewCreated.
        /// </summary>
        private const string ItemKeyKey = "ItemKey";
        private const string NewFileKey = "NewFile";
        /// <summary>
        /// Separates the item key from the image key in slot tags; SetupKeys splits at its first
        /// occurrence.
        /// </summary>
        private const string TagSeperator = "|";

        private object controller;
        private FourPhotoAdapter adapter;
        /// <summary>
        /// The item that a pending capture or pick belongs to. It is set before the camera or
        /// picker is launched and read when the result returns.
        /// </summary>
        private string itemKey = string.Empty;
        /// <summary>
        /// Path of the file the camera writes to. It is saved in the bundle so it survives the
        /// fragment being recreated while the camera is open.
        /// </summary>
        private string newImagePath = string.Empty;
        private string addedImagePath = string.Empty;
        #endregion

        #region Internal Methods
        internal abstract List<FourPhotoItem> GetItems();
        internal abstract void SetupController(object controller);
        internal abstract void UnsubscribeFromControllerEvents();
        internal abstract void AddImage(string itemKey, string imagePath);
        internal abstract void RemovePhoto(string imageKey);
        internal abstract string GetImageFile(string itemKey, string imageKey);
        #endregion

        #region Public Methods
        /// <summary>
        /// SetupController runs only when a different controller object is passed, but the adapter
        /// is rebuilt from GetItems on every call, so each Init refreshes the list.
        /// </summary>
        public void Init(object controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.SetupController(controller);
            }

            adapter = new FourPhotoAdapter(Activity, this);
            ListAdapter = adapter;
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ListView.SetBackgroundColor(Resources.GetColor(Resource.Color.elsaRaBackground));
            ListView.Divider = null;
            // Restores the pending item key and camera file path, so a camera result delivered to
            // a recreated fragment still knows where the photo is and which item it belongs to.
            if (savedInstanceState != null)
            {
                itemKey = savedInstanceState.GetString(ItemKeyKey, string.Empty);
                newImagePath = savedInstanceState.GetString(NewFileKey, string.Empty);
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The fragment is handed to the host only when the host implements IFragmentActivity;
            // without that, nothing here calls Init.
            if (Activity is IFragmentActivity)
                ((IFragmentActivity)Activity).InitializeFragment(this);
        }
        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString(ItemKeyKey, itemKey);
            outState.PutString(NewFileKey, newImagePath);
            base.OnSaveInstanceState(outState);
        }

        public override void OnPause()
        {
            base.OnPause();
            UpdateState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Lets the subclass drop the controller event subscriptions it made.
            UnsubscribeFromControllerEvents();
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Results with any other request code go to the base implementation.
            switch (requestCode)
            {
                case PhotoRequestCode:
                    HandlePhotoResult(resultCode, data);
                    break;
                case GalleryRequestCode:
                    HandleGalleryResult(resultCode, data);
                    break;
                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }


        }
        /// <summary>
        /// Opens the system picker on the MediaStore images collection; HandleGalleryResult handles
        /// the result.
        /// </summary>
        internal void AddPhoto(string itemKey)
        {
            this.itemKey = itemKey;
            var intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            StartActivityForResult(intent, GalleryRequestCode);
        }

        /// <summary>
        /// Requests camera permission if needed and does nothing if it is still not granted.
        /// Otherwise it shows a toast and stops when the device has no camera or no app handles the
        /// capture intent, and if neither applies it launches the camera to write a new GUID-named
        /// JPEG under Pictures/elsaRa.
        /// </summary>
        internal async void CapturePhoto(string itemKey)
        {
            var permissionStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();

            if (!permissionStatus.Equals(PermissionStatus.Granted))
            {
                permissionStatus = await Permissions.RequestAsync<Permissions.Camera>();
            }

            if (permissionStatus.Equals(PermissionStatus.Granted))
            {
                // itemKey is stored before the hardware checks, so it changes even when the launch
                // is abandoned.
                this.itemKey = itemKey;
                var intent = new Intent(MediaStore.ActionImageCapture);

                if (!Activity.PackageManager.HasSystemFeature(PackageManager.FeatureCamera))
                {
                    Toast.MakeText(Activity, Resource.String.no_camera_hw, ToastLength.Short).Show();
                    return;
                }

                if (Activity.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly).Count == 0)
                {
                    Toast.MakeText(Activity, Resource.String.no_camera_app, ToastLength.Short).Show();
                    return;
                }

                File directory = new File(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures), "elsaRa");
                if (!directory.Exists())
                {
                    directory.Mkdirs();
                }

                File file = new File(directory, string.Format("{0}.jpg", System.Guid.NewGuid()));
                // HandlePhotoResult reads the path from this field, not from the result intent.
                newImagePath = file.Path;
                // The camera app receives a content URI from the app's FileProvider, whose
                // authority is the package name plus ".fileprovider", instead of the raw path.
                // ExtraOutput makes the camera write the image to that file.
                var photoUri = FileProvider.GetUriForFile(Activity.ApplicationContext, Activity.ApplicationContext.PackageName + ".fileprovider", file);
                intent.PutExtra(MediaStore.ExtraOutput, photoUri);

                StartActivityForResult(intent, PhotoRequestCode);
            }

        }

        /// <summary>
        /// Nothing happens when the subclass returns a null or empty path.
        /// </summary>
        internal void DisplayPhoto(string itemKey, string imageKey)
        {
            var imagePath = GetImageFile(itemKey, imageKey);
            if (!String.IsNullOrEmpty(imagePath))
            {
                ImageHelper.ShowImage(Activity, imagePath);
            }
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// The adapter is created in Init, so this must only be called after Init.
        /// </summary>
        protected void UpdateItems(List<FourPhotoItem> items)
        {
            adapter.UpdateItems(items);
        }

        #endregion

        #region Private Methods
        private void UpdateState()
        {
        }

        /// <summary>
        /// Cancelled captures are ignored. The captured file is reloaded, resized with
        /// ResizeBitmapPixels at 800 and rewritten as JPEG at the session's compression rate, which
        /// is 100 when AlternateImageCompression is off; it is also passed to SaveBitmapToPictures.
        /// Only after that succeeds is the path given to AddImage and the media scanner. Any
        /// exception shows the image_save_error toast and is logged, and the image is not added.
        /// </summary>
        private void HandlePhotoResult([GeneratedEnum] Result resultCode, Intent data)
        {
            if (resultCode != Result.Ok)
                return;
            try
            {
                var session = SessionLocator.GetSession(false);
                var compressionRate = session.MobileSystemOptions.AlternateImageCompression ? session.MobileSystemOptions.ImageCompressionRate : 100;
                using (Bitmap bitmap = ImageHelper.LoadImage(newImagePath, true))
                {
                    using (Bitmap resizedBitmap = ImageHelper.ResizeBitmapPixels(Activity, bitmap, 800))
                    {
                        // FileMode.Create truncates the file that was just read, so the resized
                        // bitmap replaces the original capture at the same path.
                        using (var stream = new FileStream(newImagePath, FileMode.Create))
                        {
                            resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, compressionRate, stream);
                            ImageHelper.SaveBitmapToPictures(Activity, resizedBitmap, compressionRate, newImagePath);
                        }
                    }
                }

                AddImage(itemKey, newImagePath);
                ImageHelper.RunMediaScan(Activity, newImagePath);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Activity, Activity.Resources.GetString(Resource.String.image_save_error), ToastLength.Short).Show();
                Log.Error("ImageSaveError", string.Format("Error saving image: {0}", ex));
            }
        }

        /// <summary>
        /// Resolves the picked content URI to a file path. With AlternateImageCompression on, that
        /// file is resized and saved as a new JPEG, and the path SaveBitmapAsJpeg returns is used
        /// instead. With it off, the gallery file's own path is attached unchanged. Failures are
        /// reported the same way as capture failures.
        /// </summary>
        private void HandleGalleryResult(Android.App.Result resultCode, Intent data)
        {
            if (resultCode != Android.App.Result.Ok)
                return;
            try
            {
                Uri uri = data.Data;

                addedImagePath = GetPathToImage(uri);
                Session session = SessionLocator.GetSession(false);
                if (session.MobileSystemOptions.AlternateImageCompression)
                {
                    using (Bitmap bitmap = ImageHelper.LoadImage(addedImagePath, true))
                    {
                        using (Bitmap resizedBitmap = ImageHelper.ResizeBitmapPixels(Activity, bitmap, 800))
                        {
                            addedImagePath = ImageHelper.SaveBitmapAsJpeg(Activity, resizedBitmap, session.MobileSystemOptions.ImageCompressionRate, addedImagePath);
                        }
                    }
                }

                AddImage(itemKey, addedImagePath);
                ImageHelper.RunMediaScan(Activity, addedImagePath);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Activity, Activity.Resources.GetString(Resource.String.image_save_error), ToastLength.Short).Show();
                Log.Error("ImageSaveError", string.Format("Error saving image: {0}", ex));
            }
        }

        /// <summary>
        /// Reads the MediaStore Data column, which holds the picked image's file path, from the
        /// first row of the query result.
        /// </summary>
        private string GetPathToImage(Uri uri)
        {
            string[] projection = { MediaStore.Images.ImageColumns.Data };
            Android.Database.ICursor cursor = Activity.ContentResolver.Query(uri, projection, null, null, null);
            int column_index = cursor.GetColumnIndex(MediaStore.Images.ImageColumns.Data);
            cursor.MoveToFirst();
            return cursor.GetString(column_index);
        }

        /// <summary>
        /// RemovePhoto runs only if the user confirms the dialog.
        /// </summary>
        private void CheckRemovePhoto(string imageKey)
        {
            DialogHelper.ShowAreYouSure(Activity, Activity.Resources.GetString(Resource.String.confirm_photo_delete),
                delegate
                {
                    this.RemovePhoto(imageKey);
                });
        }
        #endregion
    }
}

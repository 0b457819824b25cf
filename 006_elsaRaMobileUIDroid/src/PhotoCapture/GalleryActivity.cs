/*
 * Activity that shows the photo gallery for one parent record and lets the user add photos from
 * the camera or from another app's image picker. In OnCreate it builds a GalleryController from
 * the intent extras and stores it on a GalleryTaskFragment; when the activity is recreated it
 * reuses the stored controller instead of building a new one. The GalleryFragment is added once by
 * tag and receives the controller through InitializeFragment. Menu actions launch the camera or
 * the picker, and OnActivityResult passes the camera file path or the picked URI to the task
 * fragment's save methods. The pending camera file path is kept in newImageFile and in the
 * saved-instance bundle between launch and result.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using Android.Runtime;
using Android.Widget;
using AndroidX.Core.Content;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.Common;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;
using System.Threading.Tasks;
using Xamarin.Essentials;
using File = Java.IO.File;
using Uri = Android.Net.Uri;
using AlertDialog = Android.App.AlertDialog;

namespace elsaRa.Mobile.UI.Droid.PhotoCapture
{
    [Activity(Label = "@string/Photos", WindowSoftInputMode = SoftInput.AdjustResize)]
    class GalleryActivity : ActivityBase, IFragmentActivity, EditTextDialogFragment.IEditTextDialogFragmentListener
    {
        #region Public Fields
        /// <summary>
        /// Intent extra names that callers use to configure this activity; OnCreate and
        /// SetTitleFromIntent read them.
        /// </summary>
        public const string ParentKeyKey = "ParentKey";
        public const string SecondaryKey = "SecondaryKey";
        public const string DamageItemKey = "DamageItemKey";
        public const string MultiDamagesKey = "MultiDamagesKey";
        public const string JobNoKey = "JobNo";
        public const string TitleKey = "Title";
        public const string RequiredImagesKey = "RequiredImages";
        public const string ReadOnlyKey = "ReadOnly";
        /// <summary>
        /// Dialog id checked in EditTextDialogFinished; results carrying any other id are ignored.
        /// </summary>
        public const int EditNotesDialogId = 1;
        #endregion

        #region private fields
        private const string GalleryFragmentTag = "GalleryFragment";
        /// <summary>
        /// Request codes that OnActivityResult matches to route camera and picker results.
        /// </summary>
        private const int RequestCodePhoto = 1;
        private const int RequestCodeGallery = 2;
        private const string NewImageKey = "NewImage";
        private GalleryTaskFragment taskFragment;
        private GalleryController controller;
        /// <summary>
        /// Absolute path the camera was told to write to. It is set in GetPhotoIntentAsync and kept
        /// across recreation under NewImageKey.
        /// </summary>
        private string newImageFile;
        #endregion

        #region Event Handlers
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                // The camera and gallery launches are async and are not awaited, so the menu press
                // is reported as handled straight away.
                case Resource.Id.take_photo:
                    StartCameraActivity();
                    return true;
                case Resource.Id.take_galrery_photo:
                    StartGalleryActivity();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }

        }
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Read-only galleries hide both add-photo actions.
            menu.FindItem(Resource.Id.take_photo).SetVisible(!controller.ReadOnly);
            menu.FindItem(Resource.Id.take_galrery_photo).SetVisible(!controller.ReadOnly);
            return base.OnPrepareOptionsMenu(menu);
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.master, menu);
            return true;
        }

        /// <summary>
        /// Notes text from the edit dialog goes to the controller, keyed by targetKey.
        /// </summary>
        public void EditTextDialogFinished(int dialogId, string targetKey, string text)
        {
            if (dialogId == EditNotesDialogId)
            {
                controller.UpdateNotes(targetKey, text);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Fragments call this once their activity exists; only a GalleryFragment is given the
        /// controller.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is GalleryFragment)
            {
                ((GalleryFragment)fragment).Init(controller);
            }

        }
        #endregion

        #region Protected Methods
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Android.Content.Intent data)
        {
            // A result that is not Ok is dropped. A camera result is saved from newImageFile. A
            // picker result is copied from its URI into a fresh GUID-named file from
            // GetNewImageFile.
            if (requestCode == (int)RequestCodePhoto)
            {
                if (resultCode == Android.App.Result.Ok)
                {
                    taskFragment.SavePhoto(newImageFile);
                }
            }
            else if (requestCode == (int)RequestCodeGallery)
            {
                if (resultCode == Android.App.Result.Ok)
                {
                    File file = GetNewImageFile();
                    taskFragment.SavePhotoFromUri(data.Data, file);
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            taskFragment = TaskFragment.GetFragment<GalleryTaskFragment>(FragmentManager, "GalleryTaskFragment");
            SetTitleFromIntent();
            // Controller is null only on the first creation for this task fragment; later
            // instances take the existing controller and keep its state.
            if (taskFragment.Controller == null)
            {
                string damageItemKey = Intent.GetStringExtra(DamageItemKey) ?? string.Empty;
                bool multiDamages = Intent.GetBooleanExtra(MultiDamagesKey, false);
                bool readOnly = Intent.GetBooleanExtra(ReadOnlyKey, false);
                // With no JobNo extra, an empty string is passed as the job number; a missing
                // RequiredImages extra counts as 0.
                if (Intent.GetStringExtra(JobNoKey) != null)
                    controller = new GalleryController(Session, Intent.GetStringExtra(ParentKeyKey), Intent.GetIntExtra(RequiredImagesKey, 0), damageItemKey, multiDamages, readOnly, Intent.GetStringExtra(JobNoKey));
                else
                    controller = new GalleryController(Session, Intent.GetStringExtra(ParentKeyKey), Intent.GetIntExtra(RequiredImagesKey, 0), damageItemKey, multiDamages, readOnly, "");
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }
            // Subscribed on every creation, including when the controller is reused, and removed
            // in OnDestroy.
            controller.ShowQuantityRequired += Controller_ShowQuantityRequired;

            if (bundle != null)
            {
                newImageFile = bundle.GetString(NewImageKey, string.Empty);
            }
            else
            {
                // The minimum-images reminder is raised only on a fresh start, not when the
                // activity is restored from a bundle.
                controller.RaiseShowQuantityRequired();
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetupFragment();
        }
        protected override void OnResume()
        {
            base.OnResume();
            // Raised on every resume, including the return from the camera or the picker.
            controller.RaiseFormStateChanged();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The controller outlives this instance on the task fragment and a recreated activity
            // subscribes again, so the old handler is removed here.
            if (controller != null)
            {
                controller.ShowQuantityRequired -= Controller_ShowQuantityRequired;
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString(NewImageKey, newImageFile);
        }
        #endregion

        #region Private Methods
        private void Controller_ShowQuantityRequired(object sender, QuantityEventArgs e)
        {
            // Posting the toast to the UI thread keeps the handler working whichever thread raises
            // the event.
            RunOnUiThread(() =>
            {
                var text = string.Format(Resources.GetString(Resource.String.min_number_of_images), e.Quantity);
                Toast.MakeText(this, text, ToastLength.Short).Show();
            });
        }
        private void SetupFragment()
        {
            // Checking the tag avoids adding a second GalleryFragment when the activity is
            // recreated and the fragment manager has already restored the first one.
            if (FragmentManager.FindFragmentByTag(GalleryFragmentTag) == null)
            {
                var fragment = new GalleryFragment();
                var transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, fragment, GalleryFragmentTag);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Requests camera permission if it is not granted and stops silently if it is still
        /// denied.
        /// </summary>
        private async Task StartCameraActivity()
        {
            var permissionStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();

            if (!permissionStatus.Equals(PermissionStatus.Granted))
            {
                permissionStatus = await Permissions.RequestAsync<Permissions.Camera>();
            }

            if (permissionStatus.Equals(PermissionStatus.Granted))
            {
                Intent intent = GetPhotoIntentAsync();
                if (intent == null) return;
                StartActivityForResult(intent, RequestCodePhoto);
            }
        }
        private async Task StartGalleryActivity()
        {
            var permissionStatus = await CheckStoragePermissionsStatus();

            if (!permissionStatus.Equals(PermissionStatus.Granted))
            {
                permissionStatus = await Permissions.RequestAsync<Permissions.StorageRead>();
            }

            var writePermissionStatus = await CheckStorageWritePermissionsStatus();

            if (!writePermissionStatus.Equals(PermissionStatus.Granted))
            {
                writePermissionStatus = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            if (permissionStatus.Equals(PermissionStatus.Granted) && writePermissionStatus.Equals(PermissionStatus.Granted))
            {
                Intent intent = new Intent();
                intent.SetType("image/*");
                intent.SetAction(Intent.ActionGetContent);
                if (IntentHelper.IntentExists(this, intent))
                {
                    StartActivityForResult(intent, RequestCodeGallery);
                }
            }
        }

        /// <summary>
        /// Returns null after a toast when there is no camera hardware or no app for the capture
        /// intent. Otherwise the intent carries a FileProvider content URI for a new file, and the
        /// file's absolute path is stored in newImageFile for OnActivityResult.
        /// </summary>
        private Intent GetPhotoIntentAsync()
        {
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            if (!this.PackageManager.HasSystemFeature(PackageManager.FeatureCamera))
            {
                Toast.MakeText(this, Resource.String.no_camera_hw, ToastLength.Short).Show();
                return null;
            }

            if (this.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly).Count == 0)
            {
                Toast.MakeText(this, Resource.String.no_camera_app, ToastLength.Short).Show();
                return null;
            }

            File file = GetNewImageFile();
            var photoUri = FileProvider.GetUriForFile(this.ApplicationContext, this.ApplicationContext.PackageName + ".fileprovider", file);
            intent.PutExtra(MediaStore.ExtraOutput, photoUri);
            newImageFile = file.AbsolutePath;
            return intent;
        }
        private async Task<PermissionStatus> CheckStoragePermissionsStatus()
        {
            return await Permissions.CheckStatusAsync<Permissions.StorageRead>();
        }
        private async Task<PermissionStatus> CheckStorageWritePermissionsStatus()
        {
            return await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
        }
        /// <summary>
        /// Creates the Pictures/elsaRa folder if needed and returns a new GUID-named JPEG file in
        /// it. The file itself is not created here.
        /// </summary>
        private File GetNewImageFile()
        {
            File directory = new File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), "elsaRa");
            if (!directory.Exists())
            {
                directory.Mkdirs();
            }
            return new File(directory, string.Format("{0}.jpg", System.Guid.NewGuid()));
        }

        private void SetTitleFromIntent()
        {
            // A missing or empty Title extra leaves the label from the Activity attribute in
            // place.
            string title = Intent.GetStringExtra(TitleKey);
            if (!string.IsNullOrEmpty(title))
            {
                Title = title;
            }
        }
        #endregion
    }
}

/*
 * Collects a quantity, damage notes, a beyond-repair flag and an optional damage photo for an
 * item, and feeds them into a ServiceToRepairController. A photo is written by the camera app to a
 * new file, optionally resized and recompressed, then stored in controller.DamageImage. Save asks
 * for confirmation, validates quantities, calls controller.Convert and finishes the activity with
 * the quantity in the result. The photo controls and the beyond-repair box appear only when
 * session options and controller checks allow, and the photo controls are redrawn whenever the
 * controller raises FormStateChanged.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceToRepair;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ServiceToRepair
{
    internal class ServiceToRepairFragment : MVVMFragmentBase<ServiceToRepairController>
    {
        /// <summary>
        /// Request code for the camera intent; OnActivityResult uses it to pick out the photo
        /// result.
        /// </summary>
        public const int PhotoRequestCode = 1;

        public string DamageImage { get; set; }

        public elsaRa.Mobile.UI.Droid.Support.QuantityControl.QuantityControlLayout QuantityControlLayout { get; private set; }

        private Button btnSave;
        private EditText txtDamageNotes;
        private Button btnDamagePhoto;
        private ImageView imgDamage;
        private CheckBox chkBeyondRepair;
        /// <summary>
        /// Path of the file the camera was last asked to write to. It is set before the camera
        /// launches because HandlePhotoResult never reads the returned intent for a path.
        /// </summary>
        private string newImagePath = string.Empty;

        public override int ViewId => Resource.Layout.ServiceToRepair;

        protected override void SetUpControls()
        {
            //Setup Quantity Control:
            QuantityControlLayout = view.FindViewById<Support.QuantityControl.QuantityControlLayout>(Resource.Id.quantityContolLayout);
            // The quantity control is seeded from the controller's maximum, current quantity and
            // Unique flag before Quantity is bound below.
            QuantityControlLayout.SetUpControls(controller.MaxQty.ConvertToDecimal(), controller.Quantity, controller.Unique);
            

            //Setup Damage Notes text box:
            txtDamageNotes = view.FindViewById<EditText>(Resource.Id.txtDamageNotes);
            // In these bindings the view property is the source and the controller property is the
            // target, so edits in the views update DamageText, Quantity and BeyondRepair.
            bindings.Add(this.SetBinding(() => txtDamageNotes.Text, () => controller.DamageText));
            bindings.Add(this.SetBinding(() => QuantityControlLayout.Quantity, () => controller.Quantity));

            // Setup  Damage  Photo buttons:
           
            btnDamagePhoto = view.FindViewById<Button>(Resource.Id.btnCaptureDamagePhoto);
            imgDamage = view.FindViewById<ImageView>(Resource.Id.imgDamagePhoto);

            chkBeyondRepair = view.FindViewById<CheckBox>(Resource.Id.chkBeyondRepair);
            bindings.Add(this.SetBinding(() => chkBeyondRepair.Checked, () => controller.BeyondRepair));

            // Tapping the displayed photo starts a new capture, which replaces it once the capture
            // succeeds.
            imgDamage.Click += (sender, e) =>
            {
                CapturePhoto();
            };

            btnDamagePhoto.Click += (sender, e) =>
            {
                CapturePhoto();
            };


            btnSave = view.FindViewById<Button>(Resource.Id.btnSaveServiceToRepair);
            btnSave.Click += btnSave_Click;


            // Sets the initial visibility of the photo controls from the current controller state.
            SetUpDamageImageButtons();


            controller.FormStateChanged += controller_FormStateChanged;

            // The beyond-repair box needs all four conditions: the licence permission, the
            // ConvertToServiceRepairUpdateGoodsIn option, a passing ValidateOffHireInfo and the
            // Hire stock type. Otherwise it is removed from the layout.
            if (controller.Session.Userlicence.CanMarkItemsBeyondRepair &&
                controller.Session.MobileSystemOptions.ConvertToServiceRepairUpdateGoodsIn &&
                controller.ValidateOffHireInfo() &&
                controller.StockType == CommonData.Enums.StockItemEnums.ItemTypeOffice.Hire)
            {
                chkBeyondRepair.Visibility = ViewStates.Visible;
            }
            else
            {
                chkBeyondRepair.Visibility = ViewStates.Gone;
            }

        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Activity is null once the fragment is detached, and the event is then ignored.
            // Otherwise the refresh runs on the UI thread, whichever thread raised the event.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    RefreshState();
                });
            }
        }


        public override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing stops the controller's event from calling into a destroyed fragment.
            controller.FormStateChanged -= controller_FormStateChanged;
        }

        private void RefreshState()
        {
            SetUpDamageImageButtons();
        }


        private void btnSave_Click(object sender, EventArgs e)
        {
            // Convert runs only on a positive answer; the negative handler does nothing and leaves
            // the screen open.
            DialogHelper.ShowAreYouSure(Activity, Resources.GetString(Resource.String.saveChanges), (x, y) =>
            {
                Convert();
            }, (x, y) =>
            {
            });

        }




        private void Convert()
        {
            // A failed quantity check shows a warning and returns before controller.Convert, so
            // nothing is converted and the screen stays open.
            if (!controller.ValidateQuantities())
            {
                DialogHelper.ShowMessage(Activity, string.Empty, Resources.GetString(Resource.String.quantityWarning));
                return;
            }

            controller.Convert();

            // booked into damaged Message set up here
            Intent intent = new Intent();
            // The quantity is returned to the launching activity as a double under
            // QuantityBookedIntoDamageKey, together with Result.Ok.
            var QtyBookedIntoDamage = controller.Quantity.ConvertToDouble();
            intent.PutExtra("QuantityBookedIntoDamageKey", QtyBookedIntoDamage);

            
            Activity.SetResult(Result.Ok, intent);
            Activity.Finish();
        }

        private async Task CapturePhoto()
        {
            // Camera permission is requested only if it is not already granted. If it is still not
            // granted afterwards, the method does nothing.
            var status =  await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (!status.Equals(PermissionStatus.Granted))
            {
                status = await Permissions.RequestAsync<Permissions.Camera>();
            }

            if (status.Equals(PermissionStatus.Granted))
            {
                var photoIntent = new Intent(MediaStore.ActionImageCapture);
                // The device must report a camera feature and some activity must handle
                // ActionImageCapture; each failed check shows a toast and nothing is launched.
                if (!Activity.PackageManager.HasSystemFeature(PackageManager.FeatureCamera))
                {
                    Toast.MakeText(Activity, Resource.String.noCanMeraAvailable, ToastLength.Short).Show();
                    return;
                }
                else if (Activity.PackageManager.QueryIntentActivities(photoIntent, PackageInfoFlags.MatchDefaultOnly).Count == 0)
                {
                    Toast.MakeText(Activity, Resource.String.noSystemApplicationAvailable, ToastLength.Short).Show();
                }
                else
                {
                    // Photos go into an elsaRa folder under the shared Pictures directory, created
                    // on first use, and each capture gets its own GUID-named file.
                    var storageDir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), "elsaRa");

                    if (!storageDir.Exists())
                    {
                        storageDir.Mkdirs();
                    }

                    var image = new Java.IO.File(storageDir, string.Format("{0}.jpg", System.Guid.NewGuid()));

                    newImagePath = image.Path;

                    
                    // The camera app writes through a FileProvider content URI. The authority is
                    // the package name plus ".fileprovider", which has to match the provider the
                    // app declares.
                    var photoURI = FileProvider.GetUriForFile(this.Activity.ApplicationContext,
                                                              this.Activity.ApplicationContext.PackageName + ".fileprovider",
                                                              image);
                    photoIntent.PutExtra(MediaStore.ExtraOutput, photoURI);

                    // Starting from the fragment routes the result to this fragment's
                    // OnActivityResult.
                    this.StartActivityForResult(photoIntent, PhotoRequestCode);
                }
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == PhotoRequestCode)
            {
                HandlePhotoResult(resultCode);
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        private void HandlePhotoResult(Result resultCode)
        {
            // A cancelled or failed capture leaves controller.DamageImage and the visible controls
            // unchanged.
            if (resultCode != Result.Ok)
                return;

            try
            {
                // With AlternateImageCompression on, the saved photo is loaded, passed to
                // ResizeBitmapPixels with 800, and written back over the same file as JPEG at
                // ImageCompressionRate.
                if (Core.SessionLocator.GetSession(false).MobileSystemOptions.AlternateImageCompression)
                {

                    var photo = ImageHelper.LoadImage(this.newImagePath, true);

                    var resizedBitmap = ImageHelper.ResizeBitmapPixels(Activity, photo, 800);

                    var fos = new System.IO.FileStream(this.newImagePath, System.IO.FileMode.Create);
                    try
                    {
                        resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, ((ActivityBase)Activity).Session.MobileSystemOptions.ImageCompressionRate, fos);
                    }
                    finally
                    {
                        // The stream is closed and both bitmaps are recycled even when Compress
                        // throws, which frees their native memory.
                        fos.Close();
                        photo.Recycle();
                        resizedBitmap.Recycle();
                    }
                }

                // The path is recorded whether or not recompression ran, and a media scan of the
                // file is then requested.
                controller.DamageImage = this.newImagePath;

                ImageHelper.RunMediaScan(Activity, this.newImagePath);

                SetUpDamageImageButtons();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void SetUpDamageImageButtons()
        {

            // Both photo controls start hidden and at most one is then shown: the image when
            // DamageImage holds a path, otherwise the capture button. If the option or
            // ValidateOffHireInfo fails, both stay hidden.
            imgDamage.Visibility = ViewStates.Gone;
            btnDamagePhoto.Visibility = ViewStates.Gone;

            if (controller.Session.MobileSystemOptions.ConvertToServiceRepairUpdateGoodsIn && controller.ValidateOffHireInfo())
            {
                if (!string.IsNullOrWhiteSpace(controller.DamageImage))
                {
                    imgDamage.Visibility = ViewStates.Visible;


                    // The image is reloaded from the stored path each time this runs, including
                    // after every FormStateChanged.
                    var photo = ImageHelper.LoadImage(controller.DamageImage, false);

                    imgDamage.SetImageBitmap(photo);
                }
                else
                {
                    btnDamagePhoto.Visibility = ViewStates.Visible;
                }
            }

        }
    }



}

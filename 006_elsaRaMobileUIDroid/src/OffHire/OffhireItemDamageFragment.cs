/*
 * Shows the damage entries recorded for an off-hire item as a list, and lets the user add entries,
 * delete them with a long press and attach a camera photo to each one. Init binds the fragment to
 * a quantities controller: it subscribes to FormStateChanged, builds the list adapter and the
 * description spinner, and refreshes the controls. Whenever the controller raises that event, the
 * fragment re-renders on the UI thread. Photo capture keeps the target entry key and the new file
 * path in fields that are also saved to the instance bundle, so HandlePhotoResult can attach the
 * captured file to the right entry when the camera activity returns.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Provider;
using elsaRa.Mobile.AppBusinessServices.OffHire.Quantities;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using AndroidX.Core.Content;
using Environment = Android.OS.Environment;
using System.IO;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Android.Content.PM;
using Xamarin.Essentials;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    internal class OffhireItemDamageFragment : ListFragment
    {
        /// <summary>
        /// Request code passed to StartActivityForResult; OnActivityResult uses it to pick out
        /// camera results.
        /// </summary>
        const int PhotoRequestCode = 1;
        /// <summary>
        /// Bundle keys under which the pending photo target survives recreation of the fragment.
        /// </summary>
        const string DamageKeyKey = "DamageKey";
        const string NewImageKey = "NewImage";

        private OffHireQuantitiesControllerBase controller;
        private DamageAdapter adapter;

        /// <summary>
        /// Key of the damage entry awaiting a photo, and the file the camera was told to write;
        /// both stay empty until CapturePhoto sets them.
        /// </summary>
        private string damageKey = string.Empty;
        private string newImagePath = string.Empty;

        private Spinner spiDamage;
        private EditText txtDamage;
        private Button btnAdd;

        // this should be called after the fragment is first instantiated
        // to set up non default properties, set up adapters, etc.
        // this cannot go in OnCreate and there is no explicit constructor
        public void Init(OffHireQuantitiesControllerBase controller)
        {
            // Subscribing only when the controller changes stops a repeated Init with the same
            // controller from adding a second handler.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // The adapter reads controller.State in its constructor, so the controller must be
            // assigned above before this line. SetupSpinner and RefreshState also use controls set
            // in SetupControls, so the view must already exist when Init runs.
            adapter = new DamageAdapter(Activity, this);
            ListAdapter = adapter;

            SetupSpinner();
            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.offhire_item_damage, container, false);

            SetupControls(v);

            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // An activity implementing IFragmentActivity is given the chance to initialize this
            // fragment once the activity exists.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }

            // Restores the pending photo target, so a camera result that arrives after recreation
            // still knows which entry and file to use.
            if (savedInstanceState != null)
            {
                damageKey = savedInstanceState.GetString(DamageKeyKey, string.Empty);
                newImagePath = savedInstanceState.GetString(NewImageKey, string.Empty);
            }

            ListView.ItemLongClick += ListView_ItemLongClick;
        }

        public override void OnPause()
        {
            base.OnPause();
            // UpdateState has an empty body, so on every pause only the controller's SaveState
            // does any work.
            UpdateState();
            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString(DamageKeyKey, damageKey);
            outState.PutString(NewImageKey, newImagePath);

            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Results with any other request code are passed on to the base class.
        /// </summary>
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == PhotoRequestCode)
            {
                HandlePhotoResult(resultCode, data);
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        /// <summary>
        /// Called by ImageClickListener with the key stored in the row's ImageView tag. An entry
        /// with no Filename starts a capture; an entry with a Filename shows the existing photo.
        /// </summary>
        internal void DamageImageClick(string key)
        {
            OffHireQuantitiesFormStateDamage damage = controller.State.Damage.FirstOrDefault(x => x.Key == key);
            if (string.IsNullOrEmpty(damage.Filename))
            {
                CapturePhoto(damage);
            }
            else
            {
                DisplayPhoto(damage);
            }
        }

        private void SetupControls(View v)
        {
            spiDamage = v.FindViewById<Spinner>(Resource.Id.spnDamage);
            txtDamage = v.FindViewById<EditText>(Resource.Id.txtDamageType);
            btnAdd = v.FindViewById<Button>(Resource.Id.btnAdd);

            btnAdd.Click += btnAdd_Click;
        }

        /// <summary>
        /// Builds the confirmation text by formatting the Delete_singular resource with the
        /// quantity_damaged string. On confirmation, it deletes the adapter item at the pressed
        /// position through the controller.
        /// </summary>
        private void ListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var result = Activity.Resources.GetString(Resource.String.Delete_singular);
            result = string.Format(result, Activity.Resources.GetString(Resource.String.quantity_damaged));

            DialogHelper.ShowAreYouSure(Activity, result, (x, y) =>
            {
                controller.DeleteDamage(adapter[(int)e.Position]);
            });
        }

        /// <summary>
        /// The number of descriptions loaded here later decides, through CheckDescriptionsExist,
        /// whether the spinner or the free-text field is used.
        /// </summary>
        private void SetupSpinner()
        {
            // setup the adapter for spinner
            string[] items = controller.GetDamageDescriptions();
            var adapter = new ArrayAdapter<string>(Activity,
                                                    global::Android.Resource.Layout.SimpleSpinnerItem,
                                                    items);
            
            adapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spiDamage.Adapter = adapter;
        }

        /// <summary>
        /// The event is marshalled to the UI thread before the views are touched. It is ignored
        /// while the fragment has no Activity.
        /// </summary>
        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    RefreshState();
                });
            }
        }

        /// <summary>
        /// When the spinner has descriptions, the selected description is added. Otherwise the
        /// typed text is added and the field is cleared for the next entry.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {

            if (CheckDescriptionsExist())
            {
                controller.AddDamage(spiDamage.SelectedItem.ToString());
            }
            else
            {
                controller.AddDamage(txtDamage.Text);
                txtDamage.Text = string.Empty;
            }
        }

        /// <summary>
        /// Shows either the spinner or the text field, reloads the list from the controller, and
        /// enables adding only when QuantityDamaged is above zero. For example, with a quantity of
        /// 0 the list still shows, but all three input controls are disabled.
        /// </summary>
        private void RefreshState()
        {
            if (CheckDescriptionsExist())
            {
                txtDamage.Visibility = ViewStates.Gone;
                spiDamage.Visibility = ViewStates.Visible;
            }
            else
            {
                txtDamage.Visibility = ViewStates.Visible;
                spiDamage.Visibility = ViewStates.Gone;
            }

            adapter.UpdateItems(controller.State.Damage);

            bool damageExists = controller.State.QuantityDamaged > 0;
            txtDamage.Enabled = damageExists;
            spiDamage.Enabled = damageExists;
            btnAdd.Enabled = damageExists;
        }

        private bool CheckDescriptionsExist()
        {
            // Count comes from the adapter set in SetupSpinner, so an empty description array
            // means free-text mode.
            return spiDamage.Count > 0;
        }

        private void UpdateState()
        {
        }

        private void DisplayPhoto(OffHireQuantitiesFormStateDamage damage)
        {
            if (damage != null)
            {
                ImageHelper.ShowImage(Activity, damage.Filename);
            }
        }


        /// <summary>
        /// Checks the camera permission first and asks for it only if it is not already granted.
        /// Nothing happens if the permission is still refused.
        /// </summary>
        private async Task CapturePhoto(OffHireQuantitiesFormStateDamage damage)
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (!status.Equals(PermissionStatus.Granted))
            {
                status = await Permissions.RequestAsync<Permissions.Camera>();
            }            

            if (status.Equals(PermissionStatus.Granted))
            {
                // The key is stored before the feature and app checks, which can still return
                // early with a toast.
                damageKey = damage.Key;

                Intent takePhotoIntent = new Intent(MediaStore.ActionImageCapture);

                if (!(Activity.PackageManager.HasSystemFeature(PackageManager.FeatureCamera)))
                {
                    Toast.MakeText(Activity, Resource.String.no_camera, ToastLength.Short).Show();
                    return;
                }

                if (Activity.PackageManager.QueryIntentActivities(takePhotoIntent, PackageInfoFlags.MatchDefaultOnly).Count == 0)
                {
                    Toast.MakeText(Activity, Resource.String.no_camera_app, ToastLength.Short).Show();
                    return;
                }

                // Photos go into an elsaRa folder under the public Pictures directory, which is
                // created if it is missing. Each photo gets a new GUID file name, so captures
                // never overwrite each other.
                string root = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures).Path;
                if (!System.IO.Directory.Exists($"{root}/elsaRa"))
                {
                    System.IO.Directory.CreateDirectory($"{root}/elsaRa");
                }

                Java.IO.File f = new Java.IO.File($"{root}/elsaRa", $"{Guid.NewGuid()}.jpg");

                newImagePath = f.Path;

                // The FileProvider authority is the package name plus ".fileprovider". The
                // resulting content URI is passed as ExtraOutput, so the camera app writes the
                // full image into this file.
                var uri = FileProvider.GetUriForFile(Activity.ApplicationContext, $"{Activity.ApplicationContext.PackageName}.fileprovider", f);

                takePhotoIntent.PutExtra(MediaStore.ExtraOutput, uri);
                StartActivityForResult(takePhotoIntent, PhotoRequestCode);
            }
        }

        private void HandlePhotoResult(Result resultCode, Intent data)
        {
            // A cancelled or failed capture leaves the entry without a photo and changes no state.
            if (resultCode != Result.Ok)
            {
                // no photo capture - just return from the method 
                return;
            }

            if (resultCode == Result.Ok)
            {
                try
                {
                    // When the session enables alternate compression, the captured file is loaded,
                    // passed to ResizeBitmapPixels with 800, and written back over the same path
                    // as JPEG at the session's ImageCompressionRate. Both bitmaps are then
                    // recycled to free their native memory.
                    if (SessionLocator.GetSession(false).MobileSystemOptions.AlternateImageCompression)
                    {
                        var loadedImage = ImageHelper.LoadImage(newImagePath, true);

                        Bitmap resizedImage = ImageHelper.ResizeBitmapPixels(Activity, loadedImage, 800);

                        using (FileStream fileStream = new FileStream(newImagePath, FileMode.Create))
                        {
                            resizedImage.Compress(Bitmap.CompressFormat.Jpeg, ((ActivityBase)Activity).Session.MobileSystemOptions.ImageCompressionRate, fileStream);
                        }

                        loadedImage.Recycle();
                        resizedImage.Recycle();
                    }

                    // Attaches the file to the entry whose key was stored by CapturePhoto. It then
                    // runs a media scan on the path.
                    controller.AddDamageImage(damageKey, newImagePath);

                    ImageHelper.RunMediaScan(Activity, newImagePath);

                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }


        /// <summary>
        /// Builds one row per damage entry, showing its description and a thumbnail or placeholder
        /// image.
        /// </summary>
        private class DamageAdapter : ModelAdapter<OffHireQuantitiesFormStateDamage>
        {
            /// <summary>
            /// A single listener is shared by every row; the row's ImageView tag tells it which
            /// entry was clicked.
            /// </summary>
            private ImageClickListener clickListener;

            /// <summary>
            /// Starts with the controller's current Damage list. RefreshState later replaces it
            /// through UpdateItems.
            /// </summary>
            public DamageAdapter(Activity context, OffhireItemDamageFragment fragment)
                : base(context, fragment.controller.State.Damage)
            {
                clickListener = new ImageClickListener(fragment);
            }
            // create a new view

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];

                var v = GetLayout(convertView, Resource.Layout.damage_item);
                v.FindViewById<TextView>(Resource.Id.txtDamageType).Text = item.Description;

                SetupImage(item, v.FindViewById<ImageView>(Resource.Id.imgDamage));

                return v;
            }

            private void SetupImage(OffHireQuantitiesFormStateDamage item, ImageView imageView)
            {
                // The tag carries the entry key that ImageClickListener passes to
                // DamageImageClick.
                imageView.Tag = item.Key;
                if (string.IsNullOrEmpty(item.Filename))
                {
                    imageView.SetImageResource(Resource.Drawable.blank_photo);
                }
                else
                {
                    imageView.Tag = item.Key;
                    // A progress drawable is set before the loader is started with the entry's
                    // file name.
                    imageView.SetImageResource(Resource.Drawable.progress_bar_inspect_actual);

                    var loader = new ImageHelper.ImageLoader(cdt, imageView, item.Filename);
                    loader.Execute(new Java.Lang.Object[] { });
                }

                imageView.SetOnClickListener(clickListener);
            }

            /// <summary>
            /// Forwards image clicks to the fragment using the key stored in the view's tag.
            /// </summary>
            private class ImageClickListener : Java.Lang.Object, View.IOnClickListener
            {
                private OffhireItemDamageFragment fragment;

                public ImageClickListener(OffhireItemDamageFragment fragment)
                {
                    this.fragment = fragment;
                }

                public void OnClick(View v)
                {
                    // Views without a tag are ignored.
                    if (v.Tag != null)
                    {
                        string key = v.Tag.ToString();
                        fragment.DamageImageClick(key);
                    }
                }
            }
        }
    }
}

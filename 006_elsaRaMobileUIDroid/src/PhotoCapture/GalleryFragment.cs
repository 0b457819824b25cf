/*
 * Shows a controller's photos in a grid with no capture or pick buttons, letting the user open a
 * photo and, unless the controller is read-only, delete it or edit its notes. Once its activity
 * exists, the fragment is handed to the host if the host implements IFragmentActivity. Init then
 * binds a GalleryController, subscribing to its FormStateChanged event and wiring the grid. The
 * grid's PhotoAdapter is created on the first FormStateChanged, which is posted to the UI thread,
 * and later events push fresh photo lists into that same adapter. Pausing asks the controller to
 * save its state, and destruction removes the event subscription.
 */
using System;

using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.PhotoCapture
{
    internal class GalleryFragment : Android.App.Fragment
    {
        /// <summary>
        /// Set by Init and read by every handler; OnPause and RefreshState assume Init has already
        /// run.
        /// </summary>
        private GalleryController controller;
        private GridView gridView;
        private Android.Views.View view;

        public GalleryFragment()
        {
        }

        /// <summary>
        /// Needs OnCreateView to have run first, because SetupControls reads view. Subscribing only
        /// when a different controller arrives keeps a repeated Init with the same controller from
        /// adding a second FormStateChanged handler.
        /// </summary>
        public void Init(GalleryController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                RegisterEvents();
            }

            SetupControls();
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.fragment_photo_display, container, false);
            return view;
        }

        public override void OnActivityCreated(Android.OS.Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            Interfaces.IFragmentActivity activity = this.Activity as Interfaces.IFragmentActivity;
            if (activity != null)
            {
                activity.InitializeFragment(this);
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            UpdateState();

            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Pairs with the subscription made in Init, so the controller stops calling back into
            // a destroyed fragment.
            UnregisterEvents();
        }

        public override void OnCreateContextMenu(Android.Views.IContextMenu menu, Android.Views.View v, Android.Views.IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);

            this.Activity.MenuInflater.Inflate(Resource.Menu.gallery_delete_view_menu, menu);
        }

        public override bool OnContextItemSelected(Android.Views.IMenuItem item)
        {
            // info.Position is the grid position of the long-pressed cell. It indexes the adapter,
            // which RefreshState has created by the time the grid shows any cells.
            AdapterView.AdapterContextMenuInfo info = (Android.Widget.AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            int index = info.Position;
            AppBusinessServices.Models.Photo selectedPhoto = ((PhotoAdapter)this.gridView.Adapter)[index];

            switch (item.ItemId)
            {
                case (Resource.Id.deleteitem):
                    controller.DeletePhoto(selectedPhoto.Key);
                    break;

                case (Resource.Id.viewitem):
                    ShowPhoto(selectedPhoto);
                    break;
            }
            // Returns true for every item, including ids that neither case handles, so the
            // selection is always treated as consumed.
            return true;
        }


        private void SetupControls()
        {
            // The button row of the shared fragment_photo_display layout is hidden, since this
            // fragment wires no capture or pick buttons.
            view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutButtons).Visibility = Android.Views.ViewStates.Gone;

            this.gridView = view.FindViewById<GridView>(Resource.Id.GridViewPhotos);
            gridView.ItemClick += gridView_ItemClick;

            // A read-only controller gets no context menu, so delete is unavailable; a plain tap
            // still opens the photo through gridView_ItemClick.
            if (!controller.ReadOnly)
                RegisterForContextMenu(gridView);
        }

        private void gridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            AppBusinessServices.Models.Photo photo = ((PhotoAdapter)this.gridView.Adapter)[e.Position];
            ShowPhoto(photo);
        }

        private void ShowPhoto(AppBusinessServices.Models.Photo photo)
        {
            ImageHelper.ShowImage(this.Activity, photo.FileName);
        }

        private void controller_FormStateChanged(object sender, System.EventArgs e)
        {
            // Skips the refresh once the fragment is detached and Activity is null. Otherwise the
            // update is posted to the UI thread, where Android requires view changes to run.
            if (this.Activity != null)
            {
                this.Activity.RunOnUiThread(() =>
                {
                    RefreshState();
                });
            }
        }

        private void RefreshState()
        {
            // The first refresh creates the adapter with the controller's ReadOnly flag; later
            // refreshes keep that adapter and only replace its photo list.
            if (gridView.Adapter == null)
            {
                gridView.Adapter = new PhotoAdapter(this.Activity, controller.GetPhotos(), controller.ReadOnly);
            }
            else
            {
                ((PhotoAdapter)gridView.Adapter).UpdateItems(controller.GetPhotos());
            }
        }

        private void UpdateState()
        {
        }

        private void RegisterEvents()
        {
            controller.FormStateChanged += new System.EventHandler(this.controller_FormStateChanged);
        }

        private void UnregisterEvents()
        {
            if (controller != null)
            {
                // A new delegate for the same method and target compares equal to the one added in
                // RegisterEvents, so this removes that subscription.
                controller.FormStateChanged -= new System.EventHandler(this.controller_FormStateChanged);
            }
        }


        #region PhotoAdapter

        /// <summary>
        /// Binds Photo models to gallery_item cells. Each cell gets a placeholder icon, the photo
        /// loaded asynchronously, and a notes line whose look and click behaviour depend on
        /// readOnly.
        /// </summary>
        private class PhotoAdapter : ModelAdapter<AppBusinessServices.Models.Photo>
        {
            private bool readOnly;

            public PhotoAdapter(Android.App.Activity context, System.Collections.Generic.List<AppBusinessServices.Models.Photo> items, bool readOnly)
                : base(context, items)
            {
                this.readOnly = readOnly;
            }

            public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
            {
                Android.Views.View view = GetLayout(convertView, Resource.Layout.gallery_item);

                Android.Widget.ImageView photo = view.FindViewById<Android.Widget.ImageView>(Resource.Id.imageViewIcon);
                // The default icon is set first so a recycled cell never shows the previous
                // position's photo while the new one loads.
                photo.SetImageResource(Resource.Drawable.icon);

                AppBusinessServices.Models.Photo item = this[position] as AppBusinessServices.Models.Photo;
                // The session's AlternateImageCompression option picks the loader. When it is off,
                // the shared UniversalImageLoader instance displays the file from a URI; when it
                // is on, ImageHelper's own loader runs for this cell.
                if (SessionLocator.GetSession(false).MobileSystemOptions.AlternateImageCompression == false)
                {
                    UniversalImageLoader.Core.ImageLoader imageLoader = UniversalImageLoader.Core.ImageLoader.Instance;
                    string uriImageFile = Android.Net.Uri.Parse(item.FileName).ToString();

                    Java.IO.File imageFile = new Java.IO.File(uriImageFile);
                    // A string without "content" is treated as a file and turned into a URI under
                    // the "<package name>.fileprovider" FileProvider authority. A string that
                    // already contains "content" is passed on unchanged.
                    if (!uriImageFile.Contains("content"))
                    {
                        uriImageFile = AndroidX.Core.Content.FileProvider.GetUriForFile(cdt.ApplicationContext, cdt.ApplicationContext.PackageName + ".fileprovider", imageFile).ToString();
                    }

                    // Creates display image options for custom display task 
                    ImageLoaderBuilder builder = new ImageLoaderBuilder(cdt);
                    UniversalImageLoader.Core.DisplayImageOptions options = builder.BuildDisplayImageOptions();

                    // The shared loader is set up lazily, the first time any cell needs it.
                    if (!imageLoader.IsInited) builder.InitImageLoader();
                    imageLoader.DisplayImage(uriImageFile, photo, options);
                }
                else
                {
                    // Loads image in background using the helper class ImageLoader
                    ImageHelper.ImageLoader imageLoader = new ImageHelper.ImageLoader(cdt, photo, item.FileName);
                    imageLoader.Execute();
                }

                TextView notesSection = view.FindViewById<TextView>(Resource.Id.TextViewNotes);
                // Visibility is reset first because a recycled cell may have been hidden by an
                // earlier empty, read-only item.
                notesSection.Visibility = ViewStates.Visible;
                // Four cases: empty notes are hidden when read-only, or shown as a link with the
                // lblNotesEmpty text when editable; existing notes are plain text when read-only,
                // or a link when editable.
                if (string.IsNullOrEmpty(item.Notes))
                {
                    if (readOnly)
                        notesSection.Visibility = ViewStates.Gone;
                    else
                        TextViewHelper.SetTextAsLink(notesSection, cdt.Resources.GetString(Resource.String.lblNotesEmpty));
                }
                else
                {
                    if (readOnly)
                        notesSection.Text = item.Notes;
                    else
                        TextViewHelper.SetTextAsLink(notesSection, item.Notes);
                }

                // Only editable cells get a listener; it captures the photo key and notes as they
                // are when the cell is bound.
                if (!readOnly)
                    notesSection.SetOnClickListener(new NotesClickListener(this, item.Key, item.Notes));

                return view;
            }

            /// <summary>
            /// Opens the notes editor for one photo, using values fixed when the cell was bound.
            /// </summary>
            private class NotesClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
            {
                private const string DialogFragmentTag = @"Notes";
                private PhotoAdapter parent;
                private string photoKey;
                private string notes;

                public NotesClickListener(PhotoAdapter parent, string photoKey, string notes)
                {
                    this.parent = parent;
                    this.photoKey = photoKey;
                    this.notes = notes;
                }

                public void OnClick(Android.Views.View v)
                {
                    // The dialog is created from the captured notes, 1 and the photo key. It is
                    // shown under the "Notes" tag on the fragment manager reached through the
                    // adapter.
                    Support.Dialogs.EditTextDialogFragment.Create(notes
                        , 1
                        , photoKey
                        )
                        .Show(parent.cdt.FragmentManager, DialogFragmentTag);
                }
            }
        }
        #endregion
    }
}

/*
 * Adapter for a RecyclerView gallery of PhotoDTO entries, each shown as a decoded bitmap with a
 * numbered caption. OnCreateViewHolder inflates the gallery item layout and caches its image and
 * caption views in an ImageViewHolder, and OnBindViewHolder fills them from the list entry at that
 * position.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using FFImageLoading;
using FFImageLoading.Views;
using elsaRa.Mobile.CommonData.Models;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using ImageView = FFImageLoading.Views.ImageViewAsync;

namespace elsaRa.Mobile.UI.Droid.OffHire.OHRImages.Adapters
{
    public class OffHireItemImageAdapter : RecyclerView.Adapter
    {
        private readonly List<PhotoDTO> imageBytesList;
        public OffHireItemImageAdapter(List<PhotoDTO> imageBytesList)
        {
            // A null list is replaced by an empty one, so ItemCount is 0 and no binding is
            // requested.
            this.imageBytesList = imageBytesList ?? new List<PhotoDTO>();
        }

        public override int ItemCount => this.imageBytesList.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is ImageViewHolder imageViewHolder)
            {
                var photoDetails = this.imageBytesList[position];
                // An entry that is null or has no image data is skipped, leaving the holder with
                // whatever it showed before.
                if (photoDetails != null && photoDetails.ImageData != null)
                {
                    // The bytes are decoded in full on each bind.
                    using (var bitmap = BitmapFactory.DecodeByteArray(photoDetails.ImageData, 0, photoDetails.ImageData.Length))
                    {
                        imageViewHolder.ImageView.SetImageBitmap(bitmap);
                    }

                    // Captions are one-based: position 2 with no notes reads Image 3, and with the
                    // notes Scratch it reads Scratch - 3.
                    if (string.IsNullOrEmpty(photoDetails.Notes))
                    {
                        imageViewHolder.ImageDescription.Text = $"Image {position + 1}";
                    }
                    else
                    {
                        imageViewHolder.ImageDescription.Text = $"{photoDetails.Notes} - {position + 1}";
                    }
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) =>
            new ImageViewHolder(
                LayoutInflater.From(parent.Context).Inflate(Resource.Layout.gallery_folder_item, parent, false));

        private class ImageViewHolder : RecyclerView.ViewHolder
        {
            public ImageView ImageView { get; }

            public TextView ImageDescription { get; }

            public ImageViewHolder(View itemView)
                : base(itemView)
            {
                this.ImageView = itemView.FindViewById<ImageView>(Resource.Id.imageView);
                this.ImageDescription = itemView.FindViewById<TextView>(Resource.Id.txtDescription);
            }
        }
    }
}

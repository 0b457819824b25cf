/*
 * Grid adapter over IFormStateImage items that puts a placeholder icon in each gallery_item cell,
 * then loads the image file in the background with ImageHelper.ImageLoader. Items are handed out
 * wrapped in ObjectContainer because BaseAdapter's GetItem must return a Java object, and each
 * item's Id serves as its row id. UpdateItems and ClearItems replace the list and notify the grid
 * to redraw.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.PhotoCapture
{
    class ImageAdapter : BaseAdapter
    {
        const int ThumbSize = 180;

        private List<IFormStateImage> images = new List<IFormStateImage>();
        private Android.App.Activity context;

        public ImageAdapter(Android.App.Activity c, List<IFormStateImage> images)
        {
            this.context = c;
            this.images = images;
        }

        public override int Count
        {
            get
            {
                return images.Count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return new ObjectContainer(images[position]);
        }

        public override long GetItemId(int position)
        {
            return images[position].Id;
        }

        // create a new ImageView for each item referenced by the Adapter
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled cell is reused as it is; a new one is inflated without a parent.
            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.gallery_item, null);
            }

            ImageView imageView = view.FindViewById<ImageView>(Resource.Id.imageViewIcon);
            // The placeholder goes in first so a recycled cell does not show the prior item's
            // image while loading.
            imageView.SetImageResource(Resource.Drawable.icon);

            ImageHelper.ImageLoader imageLoader = new ImageHelper.ImageLoader(context, imageView, images[position].Filename);
            imageLoader.Execute();

            return view;
        }

        public void UpdateItems(List<IFormStateImage> images)
        {
            this.images = images;
            NotifyDataSetChanged();
        }

        internal void ClearItems()
        {
            images = new List<IFormStateImage>();
            NotifyDataSetChanged();
        }
    }
}

/*
 * Connects an OHRController to the shared four-photo screen. It builds the base class's
 * FourPhotoItem list from the controller's items and each item's photos, and sends image additions
 * and removals back to the controller. Every ImagesChanged event rebuilds the whole list on the UI
 * thread.
 */
using System.Linq;
using System.Collections.Generic;

using elsaRa.Mobile.AppBusinessServices.OffHire.OHR;
using elsaRa.Mobile.UI.Droid.PhotoCapture;
using elsaRa.Mobile.UI.Droid.Utilities;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Java.IO;

using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    class OHRFourPhotoFragment : FourPhotoFragmentBase
    {
        private OHRController controller;
        
        /// <summary>
        /// Builds new FourPhotoItem and FourPhotoImage objects on each call, copying keys, item
        /// number, description, required count and photo file names from the controller.
        /// </summary>
        internal override List<FourPhotoItem> GetItems()
        {
            var list = new List<FourPhotoItem>();
            foreach (var item in controller.GetFourPhotoItems())
            {
                var newItem = new FourPhotoItem();
                newItem.Key = item.Key;
                newItem.ItemNo = item.ItemNo;
                newItem.Description = item.ItemDesc;
                newItem.RequiredImageCount = item.RequiredImageCount;

                foreach (var photo in controller.GetItemPhotos(item.Key))
                {
                    var image = new FourPhotoImage();
                    image.Key = photo.Key;
                    image.Filename = photo.FileName;

                    newItem.Images.Add(image);
                }

                list.Add(newItem);
            }
            return list;
        }

        internal override void SetupController(object controller)
        {
            // The cast throws InvalidCastException if the object passed is not an OHRController.
            this.controller = (OHRController)controller;
            this.controller.ImagesChanged += controller_ImagesChanged;
        }

        internal override void UnsubscribeFromControllerEvents()
        {
            if (controller != null)
            {
                controller.ImagesChanged -= controller_ImagesChanged;
            }
        }

        /// <summary>
        /// Saves state right after the image is added, so the new photo is persisted at once.
        /// </summary>
        internal override void AddImage(string itemKey, string imagePath)
        {
            controller.AddItemImage(itemKey, imagePath);
            controller.SaveState();
        }

        internal override void RemovePhoto(string key)
        {
            controller.RemoveImage(key);
        }

        /// <summary>
        /// Returns null when the item has no photo with that key.
        /// </summary>
        internal override string GetImageFile(string itemKey, string imageKey)
        {
            string name = null;
            var photo = controller.GetItemPhotos(itemKey).FirstOrDefault(x => x.Key == imageKey);
            if (photo != null)
            {
                name = photo.FileName;
            }
            return name;
        }

        void controller_ImagesChanged(object sender, System.EventArgs e)
        {
            if (this.Activity != null)
            {
                // GetItems is called again, so the screen shows a fresh copy of the controller's
                // photos.
                this.Activity.RunOnUiThread(() => { UpdateItems(GetItems()); });
            }
        }
    }
}

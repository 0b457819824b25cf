/*
 * Adapts a POD controller to the shared four-photo screen. It builds the display items from the
 * controller's four-photo items, attaching every image in the controller state whose ItemKey
 * matches. Add and remove requests are passed back to the controller. SetupController must run
 * first, because the other members use the controller field it sets. Image-change and item-update
 * events from the controller rebuild the whole list on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.UI.Droid.PhotoCapture;


namespace elsaRa.Mobile.UI.Droid.POD
{
    class PODFourPhotoFragment : FourPhotoFragmentBase
    {
        /// <summary>
        /// Null until SetupController runs, which is why UnsubscribeFromControllerEvents checks it.
        /// </summary>
        PODController controller;

        internal override List<FourPhotoFragmentBase.FourPhotoItem> GetItems()
        {
            List<FourPhotoItem> items = new List<FourPhotoItem>();

            foreach (var poditem in controller.GetFourPhotoItems())
            {
                FourPhotoItem item = new FourPhotoItem();

                item.Key = poditem.Key;
                item.ItemNo = poditem.ItemNo;
                item.Description = poditem.Description;
                item.RequiredImageCount = poditem.RequiredImageCount;

                // Images are linked to an item by ItemKey, so an item with no stored images adds
                // none here.
                foreach (var photo in controller.State.Images.Where(x => x.ItemKey == poditem.Key))
                {
                    FourPhotoImage image = new FourPhotoImage();
                    image.Key = photo.Key;
                    image.Filename = photo.Filename;
                    item.Images.Add(image);
                }

                items.Add(item);
            }

            return items;
        }

        internal override void SetupController(object controller)
        {
            this.controller = (PODController)controller;
            // Each call attaches the handlers again, and UnsubscribeFromControllerEvents is what
            // detaches them.
            this.controller.ImagesChanged += controller_ImagesChanged;
            this.controller.ItemUpdated += controller_ItemUpdated;
        }

        internal override void UnsubscribeFromControllerEvents()
        {
            if (controller != null)
            {
                this.controller.ImagesChanged -= controller_ImagesChanged;
                this.controller.ItemUpdated -= controller_ItemUpdated;
            }
        }

        internal override void AddImage(string itemKey, string imagePath)
        {
            controller.AddImage(imagePath, itemKey);
            controller.SaveState();
        }

        internal override void RemovePhoto(string key)
        {
            // An unknown key finds no image, and nothing is deleted.
            var image = controller.State.Images.FirstOrDefault(x => x.Key == key);
            if (image != null)
                controller.DeleteImage(image);
        }

        internal override string GetImageFile(string itemKey, string imageKey)
        {
            // Only imageKey is used to find the image; itemKey is ignored, and a missing image
            // gives an empty string.
            var fn = string.Empty;

            var image = controller.State.Images.FirstOrDefault(x => x.Key == imageKey);

            if (image != null)
            {
                fn = image.Filename;
            }

            return fn;
        }

        void controller_ImagesChanged(object sender, EventArgs e)
        {
            // The update is skipped when the fragment has no Activity; otherwise it is posted to
            // the UI thread before the views are touched.
            if (Activity != null)
                Activity.RunOnUiThread(() =>
                {
                    UpdateItems(GetItems());
                });
        }

        /// <summary>
        /// The event arguments are not read; the whole list is rebuilt, just as for image changes.
        /// </summary>
        void controller_ItemUpdated(object sender, PODController.ItemUpdatedEventArgs e)
        {
            if (Activity != null)
                Activity.RunOnUiThread(() =>
                {
                    UpdateItems(GetItems());
                });
        }
    }
}

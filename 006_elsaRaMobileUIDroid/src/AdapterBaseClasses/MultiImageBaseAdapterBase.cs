/*
 * Adds a photo control to toggle-result rows. SetUpPhotoButton shows either a count button or a
 * camera image on a row, depending on how many photos the controller reports for that item.
 * Tapping the count button finds the row from the button's parent tag and asks the controller to
 * show that item's photos.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.UI.Droid.Utilities;

namespace elsaRa.Mobile.UI.Droid.AdapterBaseClasses
{
    /// <summary>
    /// Base class for adapters containing multi-image functionality.
    /// </summary>
    /// <typeparam name="TListItem">Row type.</typeparam>
    /// <typeparam name="TController">Controller type.</typeparam>
    internal abstract class MultiImageBaseAdapterBase<TListItem, TController> : ToggleResultButtonAdapterBase<TListItem, TController>
        where TListItem : ModelBase
        where TController : class, IMultiImageLineController<TListItem>
    {
        /// <summary>
        /// SetUpPhotoButton searches this view, so a subclass must point it at the row being built
        /// before calling.
        /// </summary>
        protected View view;
        /// <summary>
        /// Holds the button of the row set up most recently; SetPhotoCount writes to it, so it only
        /// refers to the right row straight after SetUpPhotoButton.
        /// </summary>
        protected Button btnPhotoCount;

        public MultiImageBaseAdapterBase(Activity context, List<TListItem> items, TController controller)
            : base(context, items, controller)
        {}

        protected virtual void SetUpPhotoButton(TListItem listItem, bool groupCompleted = false)
        {
            btnPhotoCount = view.NullCheckFindViewByID<Button>(Resource.Id.btnPhotoCount);
            var imgPhotoButton = view.NullCheckFindViewByID<ImageView>(Resource.Id.imgPhoto);

            // A completed group hides both controls and never asks the controller for a photo
            // count.
            if (groupCompleted)
            {
                btnPhotoCount.Visibility = ViewStates.Invisible;
                imgPhotoButton.Visibility = ViewStates.Invisible;
                return;
            }

            var photoCount = controller.GetListItemPhotoCount(listItem);
            if (photoCount > 0)
            {
                imgPhotoButton.Visibility = ViewStates.Invisible;
                btnPhotoCount.Visibility = ViewStates.Visible;
                SetPhotoCount(photoCount, listItem);
                // The listener is attached only when there are photos; with zero photos only the
                // image is shown.
                btnPhotoCount.SetOnClickListener(new ClickListener(StartPhotoFromCountButton));
            }
            else
            {
                btnPhotoCount.Visibility = ViewStates.Invisible;
                imgPhotoButton.Visibility = ViewStates.Visible;
            }
        }

        protected virtual void SetPhotoCount(int photoCount, TListItem item)
        {
            btnPhotoCount.Text = photoCount.ToString();
        }

        protected virtual void StartPhotoFromCountButton(View photoButton)
        {
            var position = GetPositionFromView(photoButton);
            var item = this[position];
            controller.ShowPhotoActivityForListItem(item);
        }
    }
}

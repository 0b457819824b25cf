/*
 * Binds checklist result lines to rows in which a photo-count button replaces the camera icon. The
 * button shows photos taken, or taken out of required while too few exist, with an attention
 * background in that case. Tapping the button asks the controller to open photos for that row's
 * line. Notes and result controls are enabled only while the form is in the Test state.
 */
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Utilities;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.PODChecklists
{
    class PODChecklistAdapter : TestResultLineAdapter
    {
        private EditText txtDateUpdate;

        public PODChecklistAdapter(Android.App.Activity context, List<TestResultLine> items, TestController controller)
            : base(context, items, controller)
        {
        }

        protected override void SetupView(TestResultLine item)
        {
            base.SetupView(item);

            SetUpPhotoButton(item);

        }

        /// <summary>
        /// btnPhotoCount is a shared field that is looked up again for the current row, so
        /// SetPhotoCount must run after the lookup to write to this row's button. The camera image
        /// is always hidden and the count button always shown.
        /// </summary>
        protected override void SetUpPhotoButton(TestResultLine listItem, bool groupCompleted = false)
        {
            btnPhotoCount = NullCheckViewFinder.NullCheckFindViewByID<Button>(view, Resource.Id.btnPhotoCount);
            ImageView _cameraImage = NullCheckViewFinder.NullCheckFindViewByID<ImageView>(view, Resource.Id.cameraImage);

            int photoCount = controller.GetListItemPhotoCount(listItem);
            _cameraImage.Visibility = ViewStates.Gone;
            btnPhotoCount.Visibility = ViewStates.Visible;
            SetPhotoCount(photoCount, listItem);
			btnPhotoCount.SetOnClickListener(new ClickListener(StartPhotoFromCountButton));
        }

        protected override int ViewId { get { return Resource.Layout.ListItem_FormChecklist; } }

        /// <summary>
        /// With 3 photos required and 1 taken, the text is "1/3" on btn_tags_attention. With 3
        /// taken, or with none required, only the count shows, for example "3", on btn_tags.
        /// </summary>
        protected override void SetPhotoCount(int photoCount, TestResultLine listItem)
        {
            // Required photos..
            if (listItem.RequiredImageCount > 0 && photoCount < listItem.RequiredImageCount)
            {
                btnPhotoCount.Text = photoCount.ToString() + "/" + listItem.RequiredImageCount.ToString();
                btnPhotoCount.SetBackgroundResource(Resource.Drawable.btn_tags_attention);
            }
            else
            {
                btnPhotoCount.Text = photoCount.ToString();
                btnPhotoCount.SetBackgroundResource(Resource.Drawable.btn_tags);
            }
        }

        /// <summary>
        /// Both controls are enabled only while State.State is Test. In any other state, notes and
        /// the result image cannot be edited.
        /// </summary>
        protected override void EnableControls(View view)
        {
            bool enabled = controller.State.State == TestFormState.StateEnum.Test;
            view.FindViewById(Resource.Id.txtNotes).Enabled = enabled;
            view.FindViewById(Resource.Id.imgResult).Enabled = enabled;
        }

 
        /// <summary>
        /// The row position is recovered from the tapped button, so the photo request targets the
        /// line shown in that row.
        /// </summary>
        protected override void StartPhotoFromCountButton(View photoButton)
        {
            int position = GetPositionFromView(photoButton);
            TestResultLine listItem = this[position];
            controller.ShowPhotoActivityForListItem(listItem);
        }
    }
}

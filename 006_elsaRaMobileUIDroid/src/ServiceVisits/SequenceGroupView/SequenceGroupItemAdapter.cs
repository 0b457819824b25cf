/*
 * Binds each route item of a sequence group to a recycled list row. GetView lets the base inflate
 * or reuse the row, then builds the primary text with status suffixes, shows or hides the
 * description and memo link, and decides whether the result and photo controls are hidden, shown
 * disabled, or enabled according to the group state. Visibility and listeners are set on every
 * bind because a row may carry settings from another item. Memo taps reach the controller as an
 * event carrying the item key, and SetButtonTitle maps the item status to the result button label
 * and colour.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Helpers.OptionHelpers;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Utilities;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView
{
    internal class SequenceGroupItemAdapter : MultiImageBaseAdapterBase<RouteItemModel, SequenceGroupController>
    {
        public SequenceGroupItemAdapter(Android.App.Activity context, List<RouteItemModel> items, SequenceGroupController controller) : base(context, items, controller)
        {

        }

        protected override int ViewId
        {
            get { return Resource.Layout.SequenceGroupItem; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            view = base.GetView(position, convertView, parent);

            var item = this[position];

            // True only for a non-null item flagged ReadOnly; it picks among the three button
            // layouts further down.
            var readOnly = item != null && item.ReadOnly;

            var txtItemDescription = view.NullCheckFindViewByID<TextView>(Resource.Id.LblPrimaryText);
            txtItemDescription.Text = TextHelper.AppendDetails(item.ItemNumber, true, String.Empty, item.ServiceTypeDesc);
            // A read-only item with Status 0 is marked as not processed. Otherwise a pickup suffix
            // is added for ContItemStatus 1 with a positive DocNo4, for example 1 and 5 gives " -
            // " plus the Pickup text, while a DocNo4 of 0 or null adds nothing.
            if (readOnly && item.Status == 0)
            {
                txtItemDescription.Text += " (" + cdt.Resources.GetString(Resource.String.NotProcessed) + ")";
            }
            else
            {
                if (item.ContItemStatus == 1 && item.DocNo4 != null && item.DocNo4 > 0)
                {
                    txtItemDescription.Text += " - " + cdt.Resources.GetString(Resource.String.Pickup);
                }
            }

            var txtDescription = view.NullCheckFindViewByID<TextView>(Resource.Id.LblSecondaryText);

            // Rows are recycled, so the description visibility is set on every bind.
            if (string.IsNullOrWhiteSpace(item.Description))
                txtDescription.Visibility = ViewStates.Gone;
            else
            {
                txtDescription.Visibility = ViewStates.Visible;
                txtDescription.Text = item.Description;
            }

            // The critical time text is set even when empty, and the SetVisibility helper then
            // settles the view's visibility.
            var txtCriticalTime = view.NullCheckFindViewByID<TextView>(Resource.Id.LblTertiaryText);
            txtCriticalTime.Text = item.CriticalTime;
            txtCriticalTime.SetVisibility();

            // Read-only and unprocessed: the result button, edit-photo button and photo indicator
            // are made invisible but keep their space in the row.
            if (readOnly && item.Status == 0)
            {
                btnResult.Visibility = ViewStates.Invisible;
                view.NullCheckFindViewByID<Button>(Resource.Id.btnEditPhoto).Visibility = ViewStates.Invisible;
                view.NullCheckFindViewByID<ImageView>(Resource.Id.imgPhotoTaken).Visibility = ViewStates.Invisible;
            }
            else
            {
                // Read-only but processed: the result is shown and cannot be pressed, and the
                // photo button is set up read-only.
                if (readOnly && item.Status != 0)
                {
                    btnResult.Visibility = ViewStates.Visible;
                    btnResult.Enabled = false;
                    SetUpPhotoButton(item, true);
                }
                else
                {
                    // For editable items, whether the row can be changed follows the whole group:
                    // once the group state is Complete, the result button is disabled and photos
                    // are read-only.
                    var isReadOnly = controller.State.State == SequenceGroupFormState.StateEnum.Complete;
                    btnResult.Visibility = ViewStates.Visible;
                    btnResult.Enabled = !isReadOnly;
                    SetUpPhotoButton(item, isReadOnly);
                }
            }

            SetMemo(item, view);

            return view;
        }

        /// <summary>
        /// The link label is always the Memo string; the link is shown only when the item has memo
        /// text, and a fresh listener bound to this item replaces the one left by a recycled row.
        /// </summary>
        private void SetMemo(RouteItemModel item, View view)
        {
            var memoTextView = view.FindViewById<TextView>(Resource.Id.txtItemMemo);

            memoTextView.SetTextAsLink(cdt.Resources.GetString(Resource.String.Memo));
            memoTextView.Visibility = String.IsNullOrEmpty(item.Memo) ? ViewStates.Gone : ViewStates.Visible;

            memoTextView.SetOnClickListener(new MemoClickListener(controller, item));
        }

        /// <summary>
        /// Captures the item key at bind time, so a tap reports the item this row showed when it
        /// was last bound.
        /// </summary>
        private class MemoClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private readonly SequenceGroupController controller;
            private string key;
            private RouteItemModel item;

            public MemoClickListener(SequenceGroupController controller, RouteItemModel item)
            {
                this.key = item.Key;
                this.controller = controller;
                this.item = item;
            }

            public void OnClick(View v)
            {
                controller.RaiseItemMemoBtnClicked(new SequenceGroupController.SequenceGroupButtonClickedArgs { Key = this.key });
            }
        }

        /// <summary>
        /// A null status leaves the button as the base set it. Statuses 0 to 3 give not processed
        /// (blue), successful (green), unmet (orange) and no access (red), and any other value
        /// leaves text and background untouched.
        /// </summary>
        protected override void SetButtonTitle(RouteItemModel listItem)
        {
            if (listItem.Status == null)
                return;

            switch (listItem.Status)
            {
                case 0:
                    btnResult.Text = cdt.Resources.GetString(Resource.String.NotProcessed);
                    btnResult.SetBackgroundResource(Resource.Drawable.button_blue_selector);
                    break;
                case 1:
                    btnResult.Text = cdt.Resources.GetString(Resource.String.Successful);
                    btnResult.SetBackgroundResource(Resource.Drawable.button_green_selector);
                    break;
                case 2:
                    btnResult.Text = cdt.Resources.GetString(Resource.String.Unmet);
                    btnResult.SetBackgroundResource(Resource.Drawable.button_orange_selector);
                    break;
                case 3:
                    btnResult.Text = cdt.Resources.GetString(Resource.String.NoAccess);
                    btnResult.SetBackgroundResource(Resource.Drawable.button_red_selector);
                    break;
            }
        }
    }
}

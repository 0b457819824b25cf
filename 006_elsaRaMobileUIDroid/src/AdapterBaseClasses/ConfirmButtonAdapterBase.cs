/*
 * Renders rows that each carry a confirm button, with the adapter itself acting as the click
 * listener. GetView tags the row's root view with its position and tags the button with
 * ConfirmTag. OnClick accepts only taps on views tagged ConfirmTag. It reads the position from the
 * tag of the button's parent and passes it to the controller's ConfirmToggle. Subclasses supply
 * the row layout through ViewId and the button title through SetButtonTitle.
 */
namespace elsaRa.Mobile.UI.Droid.AdapterBaseClasses
{
    using System;
    using System.Collections.Generic;
    using Android.App;
    using Android.Views;
    using Android.Widget;

    using CommonData.Models;
    using Utilities;
    using AppBusinessServices.Interfaces;

    internal abstract class ConfirmButtonAdapterBase<TListItem, TController> : ModelAdapter<TListItem>, View.IOnClickListener
        where TListItem : ModelBase
        where TController : class, IConfirmButtonController
    {
        protected const string ConfirmTag = "ConfirmTag";

        protected readonly TController controller;

        protected Button btnConfirm;

        protected ConfirmButtonAdapterBase(Activity context, List<TListItem> items, TController controller)
            : base(context, items)
        {
            this.controller = controller ?? throw new NullReferenceException("controller");
        }

        public virtual void OnClick(View v)
        {
            var tag = v.Tag;
            // Ignores any view that does not carry the confirm tag.
            if (tag == null || tag.ToString() != ConfirmTag)
            {
                return;
            }

            var position = GetPositionFromView(v);
            controller.ConfirmToggle(position);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Inflates a new row on every call without reusing convertView.
            var view = context.LayoutInflater.Inflate(ViewId, null);
            // GetPositionFromView reads this tag back through the button's parent, so the confirm
            // button must be a direct child of this root view.
            view.Tag = position;

            SetUpButton(view, position);

            return view;
        }

        protected abstract int ViewId { get; }

        public virtual void SetUpButton(View view, int position)
        {
            // The field is overwritten for every row bound, so it holds the button of the most
            // recently bound row.
            btnConfirm = NullCheckViewFinder.NullCheckFindViewByID<Button>(view, Resource.Id.confirm_button);
            btnConfirm.Tag = ConfirmTag;
            btnConfirm.SetOnClickListener(this);
            SetButtonTitle(this[position]);
        }

        protected abstract void SetButtonTitle(TListItem item);

        protected virtual int GetPositionFromView(View v)
        {
            // -1 is returned when the view has no parent View.
            var pos = -1;
            var parentView = v.Parent as View;

            if (parentView != null)
            {
                pos = (int)parentView.Tag;
            }

            return pos;
        }
    }
}

/*
 * Adapter base whose rows each hold a result button that toggles a line result through the
 * controller. GetView inflates a new row every time, tags the row with its position and tags its
 * button with ResultTag. The adapter itself is the click listener, and OnClick reads the position
 * back from the button's parent row.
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
    /// Base class for job-sheet-line adapters showing toggleable result buttons.
    /// </summary>
    /// <typeparam name="TListItem">Row type.</typeparam>
    /// <typeparam name="TController">Controller type.</typeparam>
    internal abstract class ToggleResultButtonAdapterBase<TListItem, TController> : ModelAdapter<TListItem>, View.IOnClickListener
        where TListItem : ModelBase
        where TController : class, IToggleResultController
    {
        protected const string ResultTag = "ResultTag";

        protected readonly TController controller;
        protected Button btnResult;

        protected abstract int ViewId { get; }

        protected ToggleResultButtonAdapterBase(Activity context, List<TListItem> items, TController controller)
            : base(context, items)
        {
            // A null controller is rejected here with an exception.
            this.controller = controller ?? throw new System.NullReferenceException("controller");
        }

        public void OnClick(View v)
        {
            var tag = v.Tag;
            // Clicks on views without ResultTag are ignored.
            if (tag == null || tag.ToString() != ResultTag) return;
            int position = GetPositionFromView(v);
            controller.ToggleResult(position);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = context.LayoutInflater.Inflate(ViewId, null);
            view.Tag = position;
            SetUpButton(view, position);
            return view;
        }

        private void SetUpButton(View view, int position)
        {
            // btnResult holds the current row's button while SetButtonTitle runs, so subclasses
            // can set its text there.
            btnResult = view.NullCheckFindViewByID<Button>(Resource.Id.btnResult);
            btnResult.Tag = ResultTag;
            btnResult.SetOnClickListener(this);
            SetButtonTitle(this[position]);
        }

        protected abstract void SetButtonTitle(TListItem item);

        protected virtual int GetPositionFromView(View v)
        {
            int position = -1;
            if (v.Parent is View parent)
            {
                // The button's direct parent must be the tagged row: a button on row 3 gives 3,
                // and a parent that is not a View leaves -1.
                position = (int)parent.Tag;
            }

            return position;
        }
    }
}

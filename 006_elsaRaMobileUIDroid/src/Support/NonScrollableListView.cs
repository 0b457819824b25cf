/*
 * A ListView that sizes itself tall enough to show every row instead of scrolling them.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.Support
{
    [Register("android.view.NonScrollableListView")]
    public class NonScrollableListView : ListView
    {
        public NonScrollableListView(Context context)
            : base(context)
        {
        }

        public NonScrollableListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
        public NonScrollableListView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // An AtMost spec with a very large limit lets the list measure the full height of all
            // its rows; the shift by 2 keeps the size clear of the two high bits MeasureSpec uses
            // for the mode.
            int heightMeasure = View.MeasureSpec.MakeMeasureSpec(int.MaxValue >> 2, MeasureSpecMode.AtMost);

            base.OnMeasure(widthMeasureSpec, heightMeasure);
            // Fixing the layout height to the measured height makes the list keep that full size
            // in its parent.
            LayoutParameters.Height = MeasuredHeight;
        }
    }
}

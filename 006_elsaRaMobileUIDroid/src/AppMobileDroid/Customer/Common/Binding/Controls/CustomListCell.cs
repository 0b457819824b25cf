/*
 * Builds a two-line list cell in code: a heading text view showing the label text, stacked above a
 * body text view showing the content text, each styled from an app text-appearance resource.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Resource = elsaRa.Mobile.UI.Droid.Resource;

namespace AppMobileDroid.Customer.Common.Binding.Controls
{
    public class CustomListCell : LinearLayout
    {
        public CustomListCell(Context context, string labelText, string contentText) :
            base(context)
        {
            // Vertical orientation stacks the children, so the order of the two AddView calls puts
            // the label on top.
            Orientation = Orientation.Vertical;

            var labelTextView = new TextView(Context)
                                {
                                    Text = labelText
                                };
            labelTextView.SetTextAppearance(context, Resource.Style.ListItemHeading);
            AddView(labelTextView);

            var contentTextView = new TextView(context)
                                  {
                                      Text = contentText
                                  };
            contentTextView.SetTextAppearance(context, Resource.Style.ListItemTextNLines);
            AddView(contentTextView);
        }
    }
}

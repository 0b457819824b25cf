/*
 * Extension methods for TextView that underline text as a link, optionally attach a click that
 * opens the dialer or a map, and collapse a view whose text is empty.
 */
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using System;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal static class TextViewHelper
    {
        private const string LinkHtml = "<font color='#34B5E5'><u>{0}</u></font>";

        internal enum LinkType
        {
            None,
            Telephone,
            Address
        }

        public static void SetTextAsLink(this TextView tv, string text)
        {
            SetTextAsLink(tv, text, LinkType.None);
        }

        /// <summary>
        /// Null text leaves the view unchanged. The whole text becomes a URLSpan pointing at
        /// itself. LinkType.None adds no handler and does not remove a Telephone or Address handler
        /// attached earlier.
        /// </summary>
        public static void SetTextAsLink(this TextView tv, string text, LinkType linkType)
        {
            if (text == null)
            {
                return;
            }

            var ss = new SpannableString(text);
            ss.SetSpan(new URLSpan(text), 0, text.Length, SpanTypes.InclusiveInclusive);
            tv.TextFormatted = ss;
            switch (linkType)
            {
                case LinkType.Telephone:
                    // Removing before adding keeps repeated calls on the same view from stacking
                    // handlers, so one click starts one activity.
                    tv.Click -= TelephoneClick;
                    tv.Click += TelephoneClick;
                    break;

                case LinkType.Address:
                    tv.Click -= AddressClick;
                    tv.Click += AddressClick;
                    break;

                default:
                    break;
            }
        }

        public static void SetTextAndVisibility(this TextView tv, string text)
        {
            // Null and empty text both hide the view with Gone, which also frees its layout space,
            // and clear any old text.
            if (string.IsNullOrEmpty(text))
            {
                tv.Visibility = Android.Views.ViewStates.Gone;
                tv.Text = string.Empty;
            }
            else
            {
                tv.Visibility = Android.Views.ViewStates.Visible;
                tv.Text = text;
            }
        }

        private static void TelephoneClick(object sender, EventArgs e)
        {
            TextView tv = sender as TextView;
            if (!string.IsNullOrWhiteSpace(tv.Text))
            {
                // The text goes into a tel: URI unescaped. The dial intent starts only if some app
                // resolves it, so without a dialer the click does nothing.
                string text = string.Format("tel:{0}", tv.Text);
                Intent intent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse(text));
                if (tv.Context != null && tv.Context.PackageManager.QueryIntentActivities(intent, 0).Count > 0)
                {
                    tv.Context.StartActivity(intent);
                }
            }
        }

        private static void AddressClick(object sender, EventArgs e)
        {
            TextView tv = sender as TextView;
            if (!string.IsNullOrWhiteSpace(tv.Text))
            {
                // Coordinates 0,0 with the text as the query asks a map app to search for the
                // address. As with the phone link, nothing happens if no app resolves the intent.
                string text = string.Format("geo:0,0?q={0}", tv.Text);
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(text));
                if (tv.Context != null && tv.Context.PackageManager.QueryIntentActivities(intent, 0).Count > 0)
                {
                    tv.Context.StartActivity(intent);
                }
            }
        }
    }
}

using System;

using Android.Graphics;

namespace elsaRa.Mobile.UI.Droid.Utilities
{
    public static class ColourConverter
    {
        /// <summary>
        /// The incoming value holds blue in its high byte and red in its low byte. For example 255
        /// (0x0000FF) becomes "#FF0000", which is red.
        /// </summary>
        public static Color ConvertDecimalToColor(decimal value)
        {
            int val = (int)value;
            // Convert the decimal value passed to hex.
            // Properties use BGR but the HEX in Android is actually RGB 
            string hexColor = val.ToString("X");

            // Ensure padding id set
            string padded = "000000" + hexColor;
            // Keeps only the last six hex digits, so "FF" becomes "0000FF". Anything above
            // 0xFFFFFF loses its top digits.
            string snippedPadded = padded.Substring(padded.Length - 6);

            // Reorder BGR encoded from Properties to RGB encoded HEX value that Android uses
            string g = snippedPadded.Substring(4, 2);
            string b = snippedPadded.Substring(2, 2);
            string r = snippedPadded.Substring(0, 2);

            return Color.ParseColor("#" + g + b + r);
        }
    }
}

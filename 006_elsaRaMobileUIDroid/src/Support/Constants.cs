using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class Constants
    {
        /// <summary>
        /// Used as a pixel width for images.
        /// </summary>
        public const int ImageWidth = 800;
        public const string FilePrefix = "file://";
    }
}

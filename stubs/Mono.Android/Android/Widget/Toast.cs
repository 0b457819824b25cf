// Stand-in for Android.Widget.Toast (Mono.Android): a shown toast is kept by the device for the
// shell to print.
using Android.Content;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; private set; }

        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId), duration);

        public static Toast MakeText(Context context, Text.ICharSequence text, ToastLength duration) => new Toast(text?.ToString(), duration);

        public void SetText(string text) => Text = text;

        /// <summary>
        /// Duration is not passed on here, while Android shows the toast for its short or long
        /// time.
        /// </summary>
        public void Show() => DeviceShell.Device.ShowToast(Text);
    }
}

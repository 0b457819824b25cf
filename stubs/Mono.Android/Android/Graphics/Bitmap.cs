// Stand-in for Android.Graphics.Bitmap (Mono.Android): an image of a size.
namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; protected set; }

        public int Height { get; protected set; }
    }
}

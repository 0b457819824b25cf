/*
 * Records finger strokes as lists of points in view coordinates and renders them into a fixed-size
 * bitmap on request. OnTouchEvent builds the stroke list, and IsEmpty and Clear read and reset it.
 * GetImage draws each stroke as straight segments between consecutive points.
 */
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace elsaRa.Mobile.UI.Droid.SignatureCapture
{
    /// <summary>
    /// A pad that keeps the strokes the finger draws on it and gives them back as a PNG image.
    /// </summary>
    public class SignatureView : View
    {
        private const int ImageWidth = 600;
        private const int ImageHeight = 200;
        private const float StrokeWidth = 3;

        private readonly List<List<(float X, float Y)>> strokes = new List<List<(float X, float Y)>>();

        public SignatureView(Context context) : base(context)
        {
        }

        public SignatureView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool IsEmpty => strokes.Count == 0;

        public void Clear()
        {
            strokes.Clear();
            Invalidate();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // A down event starts a new stroke; returning true for it is what keeps the
                    // move and up events of the same gesture coming.
                    strokes.Add(new List<(float X, float Y)> { (e.GetX(), e.GetY()) });
                    break;
                case MotionEventActions.Move:
                case MotionEventActions.Up:
                    // A move or up with no stroke begun is not consumed and adds nothing.
                    if (strokes.Count == 0)
                    {
                        return false;
                    }

                    strokes[strokes.Count - 1].Add((e.GetX(), e.GetY()));
                    break;
                default:
                    return false;
            }

            Invalidate();
            return true;
        }

        /// <summary>
        /// The strokes in black on white, as PNG bytes.
        /// </summary>
        public byte[] GetImage()
        {
            // The image is always 600 by 200 pixels and points are drawn at their view coordinates
            // without scaling, so only the part of the signature inside that area, measured from
            // the top-left, appears.
            var bitmap = Bitmap.CreateBitmap(ImageWidth, ImageHeight, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            canvas.DrawColor(Color.White);

            var paint = new Paint { Color = Color.Black, StrokeWidth = StrokeWidth };
            foreach (var stroke in strokes)
            {
                // Starts at 1 because each line joins a point to the one before it; a stroke of a
                // single point, such as a tap, draws nothing even though IsEmpty is then false.
                for (var i = 1; i < stroke.Count; i++)
                {
                    canvas.DrawLine(stroke[i - 1].X, stroke[i - 1].Y, stroke[i].X, stroke[i].Y, paint);
                }
            }

            using (var stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                return stream.ToArray();
            }
        }
    }
}

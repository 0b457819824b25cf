// Stand-in for Android.Graphics bitmaps (Mono.Android): Bitmap, BitmapFactory, Canvas and Matrix
// over System.Drawing (libgdiplus on Mono), so images decode, scale, rotate and encode.
using System;
using System.Drawing.Imaging;
using System.IO;
using Android.Content.Res;
using Drawing = System.Drawing;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(Drawing.Bitmap image)
        {
            Image = image;
        }

        internal Drawing.Bitmap Image { get; private set; }

        public int Width => Image.Width;

        public int Height => Image.Height;

        public int GetPixel(int x, int y) => Image.GetPixel(x, y).ToArgb();

        public void SetPixel(int x, int y, int color) => Image.SetPixel(x, y, Drawing.Color.FromArgb(color));

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (format == CompressFormat.Png)
            {
                Image.Save(stream, ImageFormat.Png);
                return true;
            }

            var codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
            var parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
            Image.Save(stream, codec, parameters);
            return true;
        }

        public void Recycle()
        {
            Image?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// The config is ignored and every bitmap is 32-bit ARGB, so Rgb565 does not reduce the
        /// depth as it does on Android.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(new Drawing.Bitmap(width, height, PixelFormat.Format32bppArgb));

        /// <summary>Part of the source, turned by the matrix's rotation (multiples of 90 degrees).</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var image = source.Image.Clone(new Drawing.Rectangle(x, y, width, height), source.Image.PixelFormat);
            // Only the matrix's rotation is applied, rounded to a quarter turn, and filter is
            // ignored. For example, 100 degrees gives 100/90 ≈ 1.1, which rounds to 1, a 90-degree
            // turn. −90 gives (−1 % 4 + 4) % 4 = 3, a 270-degree turn. Android rotates by the
            // exact angle.
            switch (((int)Math.Round((m?.Rotation ?? 0) / 90.0) % 4 + 4) % 4)
            {
                case 1:
                    image.RotateFlip(Drawing.RotateFlipType.Rotate90FlipNone);
                    break;
                case 2:
                    image.RotateFlip(Drawing.RotateFlipType.Rotate180FlipNone);
                    break;
                case 3:
                    image.RotateFlip(Drawing.RotateFlipType.Rotate270FlipNone);
                    break;
            }

            return new Bitmap(image);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(new Drawing.Bitmap(src.Image, dstWidth, dstHeight));

        public sealed class Config : Java.Lang.Object
        {
            public static readonly Config Argb8888 = new Config();
            public static readonly Config Rgb565 = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat();
            public static readonly CompressFormat Png = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeStream(Stream stream, Options options = null)
        {
            Drawing.Bitmap image;
            try
            {
                image = new Drawing.Bitmap(stream);
            }
            catch (ArgumentException)
            {
                return null;
            }

            if (options != null)
            {
                options.OutWidth = image.Width;
                options.OutHeight = image.Height;
                if (options.InJustDecodeBounds)
                {
                    image.Dispose();
                    return null;
                }

                // The image is divided by the exact sample size here, so 3 turns 300 pixels into
                // 100. Android rounds the sample size down to a power of two, which would give
                // 150.
                if (options.InSampleSize > 1)
                {
                    var scaled = new Drawing.Bitmap(image, Math.Max(1, image.Width / options.InSampleSize), Math.Max(1, image.Height / options.InSampleSize));
                    image.Dispose();
                    image = scaled;
                }
            }

            return new Bitmap(image);
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options options = null) =>
            DecodeStream(new MemoryStream(data, offset, length), options);

        public static Bitmap DecodeFile(string pathName, Options options = null)
        {
            if (!File.Exists(pathName))
                return null;
            using (var stream = File.OpenRead(pathName))
                return DecodeStream(new MemoryStream(ReadAll(stream)), options);
        }

        public static Bitmap DecodeResource(Resources res, int id, Options options = null)
        {
            using (var stream = res.OpenRawResource(id))
                return DecodeStream(new MemoryStream(ReadAll(stream)), options);
        }

        private static byte[] ReadAll(Stream stream)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }

    public class Canvas : Java.Lang.Object
    {
        private readonly Bitmap bitmap;

        public Canvas(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public void DrawColor(Color color)
        {
            using (var graphics = Drawing.Graphics.FromImage(bitmap.Image))
                graphics.Clear(Drawing.Color.FromArgb(color.ToArgb()));
        }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
            using (var graphics = Drawing.Graphics.FromImage(bitmap.Image))
            using (var pen = new Drawing.Pen(Drawing.Color.FromArgb(paint.Color.ToArgb()), paint.StrokeWidth))
                graphics.DrawLine(pen, startX, startY, stopX, stopY);
        }

        public void DrawBitmap(Bitmap source, float left, float top, Paint paint)
        {
            using (var copy = new Drawing.Bitmap(source.Image))
            using (var graphics = Drawing.Graphics.FromImage(bitmap.Image))
                graphics.DrawImage(copy, left, top);
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; } = Color.Black;

        public float StrokeWidth { get; set; } = 1;
    }

    public class Matrix : Java.Lang.Object
    {
        internal float Rotation { get; private set; }

        public bool PostRotate(float degrees)
        {
            Rotation += degrees;
            return true;
        }
    }
}

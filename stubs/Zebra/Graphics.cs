// Stands in for the Zebra printer SDK's images (Zebra.Sdk.Graphics): an image is its bytes and
// the size read from a PNG header.
namespace Zebra.Sdk.Graphics
{
    public interface ZebraImageI
    {
        int Width { get; }

        int Height { get; }

        byte[] ImageData { get; }
    }
}

namespace Zebra.Sdk.Graphics.Shared
{
    public class ZebraImageFactory
    {
        public static ZebraImageFactory Current { get; } = new ZebraImageFactory();

        public ZebraImageI GetImage(byte[] imageData)
        {
            return new ZebraImage(imageData);
        }

        private class ZebraImage : ZebraImageI
        {
            public ZebraImage(byte[] data)
            {
                ImageData = data;
                // PNG: signature (8 bytes), IHDR length and type (8), then width and height big-endian.
                if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
                {
                    Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                    Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                }
            }

            public int Width { get; }

            public int Height { get; }

            public byte[] ImageData { get; }
        }
    }
}

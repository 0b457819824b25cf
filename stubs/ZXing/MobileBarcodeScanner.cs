// Stand-in for ZXing.Net.Mobile's scanner (ZXing.Mobile.MobileBarcodeScanner): Scan opens the
// device's camera scanner, which the device shell answers with its scan command (back cancels).
using System.Threading.Tasks;
using Android.App;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public static void Initialize(Application app)
        {
        }

        /// <summary>The scanned code, or null when the scan was cancelled.</summary>
        public async Task<Result> Scan()
        {
            var text = await DeviceShell.Device.BeginScan();
            return text == null ? null : new Result(text, null, null, BarcodeFormat.CODE_128);
        }
    }
}

/*
 * Reads an identifier from an NFC tag, a barcode scan or typed text that ends in a newline, and
 * sends all three into HandleScan. HandleScan stores the value on the controller and looks for
 * stock that already has that barcode. If any exists, it reports the matching items. Otherwise it
 * clears the field and opens ItemSelectionActivity with the value. NFC reader mode is active only
 * between OnResume and OnPause on API 19 or later.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.AppBusinessServices.Stock.IDNumber;
using elsaRa.Mobile.UI.Droid.Barcode;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using System;
using System.Linq;
using elsaRa.Mobile.UI.Droid.Support;
using Android.Nfc;
using Android.OS;
using Android.Runtime;
using Android.Text;

namespace elsaRa.Mobile.UI.Droid.Stock.IDNumber
{
    class NFCBarcodeFragment : MVVMFragmentBase<NFCBarcodeController>, NfcAdapter.IReaderCallback
    {
        /// <summary>
        /// The scanner button receives this request code, and OnActivityResult matches it to
        /// recognise scan results.
        /// </summary>
        private const int BarcodeSearchRequestCode = 2;

        public override int ViewId => Resource.Layout.NFCBarcodeFragment;

        private EditText txtNFCTag;
        protected BarcodeButton btnBarcode;

        protected override void SetUpControls()
        {
            txtNFCTag = view.FindViewById<EditText>(Resource.Id.txtNFCTag);

            // This one-way binding shows controller.NFCTag in the field. Typed text reaches the
            // controller only through HandleScan.
            bindings.Add(
                this.SetBinding(() => controller.NFCTag, () => txtNFCTag.Text));

            ((TextView)txtNFCTag).TextChanged += txtNFCTag_TextChanged;

            btnBarcode = view.FindViewById<BarcodeButton>(Resource.Id.btnBarcode);
            btnBarcode.SetupScanner(this, BarcodeSearchRequestCode);
        }

        public override void OnResume()
        {
            base.OnResume();
            // EnableReaderMode exists from API level 19, so older devices get no NFC reading on
            // this screen.
            if ((int)Build.VERSION.SdkInt >= 19)
            {
                var nfcAdapter = NfcAdapter.GetDefaultAdapter(Activity);
                // GetDefaultAdapter returns null on devices without NFC.
                if (nfcAdapter != null)
                {
                    // All tag technologies are accepted. The null extras bundle means default
                    // reader options.
                    nfcAdapter.EnableReaderMode(Activity, this,
                        NfcReaderFlags.NfcA | NfcReaderFlags.NfcB |
                        NfcReaderFlags.NfcF | NfcReaderFlags.NfcV |
                        NfcReaderFlags.NfcBarcode, null);
                }
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            if ((int)Build.VERSION.SdkInt >= 19)
            {
                var nfcAdapter = NfcAdapter.GetDefaultAdapter(Activity);
                // This pairs with OnResume, so tags are delivered only while the fragment is
                // resumed.
                nfcAdapter?.DisableReaderMode(Activity);
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == BarcodeSearchRequestCode)
            {
                // resultCode is not checked, so any returned intent is read. A scan returning a
                // null value is dropped by HandleScan.
                if (data != null)
                {
                    // The scan result is read from the SCAN_RESULT extra.
                    var barcodeScannedValue = data.GetStringExtra("SCAN_RESULT");
                    HandleScan(barcodeScannedValue);
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public void OnTagDiscovered(Tag tag)
        {
            var nfcText = string.Empty;
            // Tags without readable text are ignored.
            if (tag.TryGetText(ref nfcText))
            {
                // The reader callback runs off the UI thread, so handling is posted to it. If the
                // fragment has no Activity, the scan is dropped.
                Activity?.RunOnUiThread(() => HandleScan(nfcText));
            }
        }

        private void HandleScan(string nfcTag)
        {
            // A blank value from any source stops here, leaving controller.NFCTag unchanged.
            if (string.IsNullOrWhiteSpace(nfcTag))
                return;

            controller.NFCTag = nfcTag;

            var isExists = controller.GetStockWithThisBarcode(controller.NFCTag);
            // If any stock already carries this barcode, the user sees those items and no
            // selection screen opens.
            if (isExists.Any())
            {
                var formatString = GetString(Resource.String.MsgBarcodeExists);
                var msg = string.Format(formatString, controller.TransformListOfItemsInToString(isExists));
                DialogHelper.ShowMessage(Activity, GetString(Resource.String.Success), msg);
                return;
            }

            // Clearing the field raises TextChanged again, but empty text does not end in a
            // newline, so HandleScan is not re-entered.
            Activity.RunOnUiThread(() => { ((TextView)txtNFCTag).Text = string.Empty; });
            var intent = new Intent(Activity, typeof(ItemSelectionActivity));
            intent.PutExtra(ItemSelectionActivity.BarcodeKey, controller.NFCTag);
            StartActivity(intent);
        }

        private void txtNFCTag_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            var text = ((TextView)txtNFCTag).Text;
            // Only text ending in a newline is complete. For example, "ABC\n" is trimmed to "ABC"
            // and handled, while "ABC" waits for more input.
            if (text.EndsWith("\n"))
            {
                HandleScan(text.Trim());
            }
        }
    }
}
